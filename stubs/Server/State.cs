// Stand-in data: what the replacement servers remember while they run (clients, codes, orders, payments, logs).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Server
{
    public class State
    {
        public readonly object Lock = new object();

        public readonly Dictionary<string, Client> Clients = new Dictionary<string, Client>();
        public readonly Dictionary<int, IssuedCode> Codes = new Dictionary<int, IssuedCode>();
        public readonly Dictionary<string, IssuedCode> DigitalCodes = new Dictionary<string, IssuedCode>();
        public readonly Dictionary<int, InviteCode> InviteCodes = new Dictionary<int, InviteCode>();
        public readonly List<DeliveryOrder> DeliveryOrders = new List<DeliveryOrder>();
        public readonly List<DoOrder> DoOrders = new List<DoOrder>();
        public readonly List<Payment> Payments = new List<Payment>();
        public readonly List<BoundCard> BankCards = new List<BoundCard>();
        public readonly List<SmsMessage> Sms = new List<SmsMessage>();
        public readonly List<LogBatch> LogBatches = new List<LogBatch>();
        public readonly List<FilledForm> FilledForms = new List<FilledForm>();
        public readonly List<CertificateOrder> Certificates = new List<CertificateOrder>();
        public readonly List<BillPayment> BillPayments = new List<BillPayment>();
        public readonly List<Donation> Donations = new List<Donation>();
        public readonly List<GeofenceVisit> GeofenceVisits = new List<GeofenceVisit>();
        public readonly List<Mail> Mails = new List<Mail>();

        /// <summary>
        /// People known to the partner's own client system (SMS registration), by phone digits.
        /// </summary>
        public readonly Dictionary<string, PartnerPerson> PartnerPeople = new Dictionary<string, PartnerPerson>();

        public int ServerId = 7;
        private int _nextPublicId = 100001;
        private int _nextCouponId = 500001;
        private int _nextOrderId = 3001;
        private int _nextDoOrderId = 7001;
        private int _nextPaymentId = 9001;
        private int _nextGateOrderId = 42001;
        private int _nextBankCardId = 801;
        private long _nextFilledFormId = 60001;
        private int _nextCertificateId = 1;
        private readonly Random _random = new Random();

        public long PartnerInfoVersion;
        public long ProcessesVersion;
        public bool SmsRegistration;
        public bool PromoCodePrompt;

        public int NewPublicId() { return _nextPublicId++; }
        public int NewCouponId() { return _nextCouponId++; }
        public int NewOrderId() { return _nextOrderId++; }
        public int NewDoOrderId() { return _nextDoOrderId++; }
        public int NewPaymentId() { return _nextPaymentId++; }
        public int NewGateOrderId() { return _nextGateOrderId++; }
        public int NewBankCardId() { return _nextBankCardId++; }
        public long NewFilledFormId() { return _nextFilledFormId++; }
        public int NewCertificateId() { return _nextCertificateId++; }

        public string RandomDigits(int length)
        {
            var chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = (char)('0' + _random.Next(0, 10));
            }
            if (chars[0] == '0')
            {
                chars[0] = '1';
            }
            return new string(chars);
        }

        public string RandomToken(int bytes = 16)
        {
            var buffer = new byte[bytes];
            _random.NextBytes(buffer);
            return string.Concat(buffer.Select(b => b.ToString("x2")));
        }

        public Client Client(string id)
        {
            Client client;
            return id != null && Clients.TryGetValue(id, out client) ? client : null;
        }

        public Client ClientByPublicId(int publicId)
        {
            return Clients.Values.FirstOrDefault(client => client.PublicId == publicId);
        }

        /// <summary>
        /// How far the servers' clock is ahead of the real one (Host.MoveClock: time passing).
        /// </summary>
        public static long ClockOffset;

        public static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + ClockOffset; }
        }
    }

    public class Client
    {
        public string Id;
        public int PublicId;
        public string DeviceKey;
        public int PartnerId;
        public int LanguageId;
        public int DistrictId;
        public long Created;
        public string Hardware;

        public int Points;
        public int Visits;
        public int LastOutletId = -1;

        /// <summary>
        /// Where the client was last told each card is: true shown, false hidden.
        /// </summary>
        public readonly Dictionary<int, bool> Placement = new Dictionary<int, bool>();
        public readonly Dictionary<int, int> Revision = new Dictionary<int, int>();
        public readonly Dictionary<int, IssuedCode> PresentCodes = new Dictionary<int, IssuedCode>();
        public readonly HashSet<int> UsedOnce = new HashSet<int>();
        public readonly HashSet<int> Unlocked = new HashSet<int>();
        public readonly HashSet<int> Rewarded = new HashSet<int>();
        public readonly Dictionary<int, List<IssuedCode>> LoyaltyCodes = new Dictionary<int, List<IssuedCode>>();

        public readonly Dictionary<int, PersonalAnswer> Answers = new Dictionary<int, PersonalAnswer>();
        public long AnswersTimestamp;

        public readonly List<FeedbackRecord> Feedbacks = new List<FeedbackRecord>();
        public readonly List<SocialPostRecord> Posts = new List<SocialPostRecord>();
        public readonly List<LikeRecord> Likes = new List<LikeRecord>();
        public readonly List<UseRecord> Uses = new List<UseRecord>();
        public readonly List<OutMessage> Outbox = new List<OutMessage>();
        public readonly List<FormCardAnswers> FormCardAnswers = new List<FormCardAnswers>();

        public int UsedPromoCode;
        public InviteCode InviteCode;
        public int InvitedBy;
        public bool InviterRewarded;

        public string Phone;
        public bool PhoneConfirmed;
        public string PendingPhone;
        public string PendingPhoneCode;
        public readonly List<long> PhoneCodeRequests = new List<long>();

        public bool SubscriptionToPush = true;
        public string DeviceToken;
        public string RateAppAnswer;
        public long LastSyncServerTimestamp;
        public long FetchedProcessesVersion = -1;
        public string Best2PayToken;
        public readonly Dictionary<string, string> UrlTokens = new Dictionary<string, string>();
        public int DoRegionId;
        public int DoOutletId;
        public bool SmsAuthorized;
        public long GeofencesPausedUntil;
        public readonly List<string> Wipes = new List<string>();

        public string Answer(int questionId)
        {
            PersonalAnswer answer;
            return Answers.TryGetValue(questionId, out answer) ? answer.Value : null;
        }

        public override string ToString()
        {
            return "client " + PublicId + " (" + Id + ")";
        }
    }

    public class IssuedCode
    {
        public int ClientCouponId;
        public long GenerationTimestamp;
        public int ServerId;
        public int CardId;
        public string Type;
        public string ClientId;
        public string DigitalCode;
        public UseRecord Use;

        public bool Used
        {
            get { return Use != null; }
        }
    }

    public class UseRecord
    {
        public string Type;
        public int CardId;
        public long ClientTimestamp;
        public int ClientCouponId;
        public int PurchaseAmount;
        public int PointsAmount;
        public int MulticodeCount;
        public bool Remote;
        public bool Accepted;
        public string ErrorCause;
        public int PointsChange;
        public bool AwaitingAmount;
        public string Source;
        public long Time;
    }

    public class PersonalAnswer
    {
        public int QuestionId;
        public string Type;
        public string Value;
    }

    public class FeedbackRecord
    {
        public string Type;
        public int Grade;
        public int ClientCouponId;
        public int OrderId;
        public int OutletId;
        public long Timestamp;
        public string Text;
    }

    public class SocialPostRecord
    {
        public string Network;
        public string Text;
        public long Time;
    }

    public class LikeRecord
    {
        public string Network;
        public int CardId;
        public string PageId;
        public long Time;
    }

    public class FormCardAnswers
    {
        public int CardId;
        public Dictionary<int, string> Answers;
        public long Time;
    }

    public class OutMessage
    {
        public string Type;
        public string Text;
        public int Points;
        public string PointsString;
        public int CardId;
        public string Url;
        public string ButtonText;
        public string Phone;
        public int ClientCouponId;
        public int OrderId;
        public string FeedbackType;
        public long Expiration;
    }

    public class InviteCode
    {
        public int Code;
        public long Expiration;
        public string ClientId;
        public readonly List<string> UsedBy = new List<string>();
    }

    public class OrderLine
    {
        public int Id;
        public string Title;
        public int Count;
        public decimal Price;
        public List<string> Modifiers = new List<string>();
    }

    public class DeliveryOrder
    {
        public int Id;
        public string ClientId;
        public string Option;
        public string PaymentOption;
        public List<OrderLine> Lines = new List<OrderLine>();
        public int Total;
        public int DeliveryCost;
        public Dictionary<int, string> Answers = new Dictionary<int, string>();
        public bool Paid;
        public string Status;
        public long Created;
    }

    public class DoOrder
    {
        public int Id;
        public long Version;
        public string ClientId;
        public int ProcessId;
        public string ProcessType;
        public string Address;
        public int OutletId;
        public int DistrictId;
        public string Date;
        public string TimeFrom;
        public string TimeTo;
        public string PaymentType;
        public decimal Subtotal;
        public int Tip;
        public decimal Fee;
        public decimal Tax;
        public decimal Total;
        public int GiftPoints;
        public long FilledFormId;
        public List<OrderLine> Items = new List<OrderLine>();
        public List<OrderLine> Gifts = new List<OrderLine>();
        public string PosId;
        public string StatusString;
        public string State = "ACTIVE";
        public bool Paid;
        public long Created;
    }

    public class Payment
    {
        public int Id;
        public int GateOrderId;
        public string ClientId;
        public string Gate;
        public decimal Amount;
        public decimal Fee;
        public string HandlerType;
        public XElement Handler;
        public int BankCardId;
        public string Status = "IN_PROGRESS";
        public string Message = "";
        public string Signature;
        public bool Applied;
        public long Created;
    }

    public class BoundCard
    {
        public int Id;
        public string ClientId;
        public string Gate;
        public string Token;
        public string Mask;
        public bool Need3DS;
        public bool Confirmed;
        public bool Forgotten;
    }

    public class SmsMessage
    {
        public string Phone;
        public string Text;
        public string Code;
        public string Purpose;
        public long Time;
    }

    public class LogLine
    {
        public long Timestamp;
        public string Level;
        public string Text;
    }

    public class LogBatch
    {
        public int PublicId;
        public string Build;
        public string PlatformId;
        public long ClientTimestamp;
        public long Received;
        public List<LogLine> Logs = new List<LogLine>();
        public string Blackbox;
    }

    public class FilledForm
    {
        public long Id;
        public int FormId;
        public long Version;
        public string ClientId;
        public Dictionary<int, string> Values = new Dictionary<int, string>();
        public long Time;
    }

    public class CertificateOrder
    {
        public int Id;
        public string ClientId;
        public int ItemId;
        public int ImageId;
        public string Email;
        public decimal Amount;
        public bool Paid;
        public string Code;
        public long Time;
    }

    public class BillPayment
    {
        public string ClientId;
        public string BillNumber;
        public decimal Amount;
        public long Time;
    }

    public class Donation
    {
        public string ClientId;
        public int PurposeId;
        public string Source;
        public decimal Amount;
        public long Time;
    }

    public class GeofenceVisit
    {
        public string ClientId;
        public string ZoneId;
        public long ClientTimestamp;
        public long Time;
    }

    public class Mail
    {
        public string To;
        public string Subject;
        public string Text;
        public long Time;
    }

    public class PartnerPerson
    {
        public string Phone;
        public string Name;
        public string Surname;
        public string Email;
        public string SmsCode;
        public int SmsRequests;
    }
}
