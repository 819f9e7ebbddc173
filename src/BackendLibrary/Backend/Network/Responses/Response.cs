/*
 * Shared base for every server reply. The constructor turns the response text into an XDocument,
 * keeps its root, reads protocol-version and then calls the subclass's Parse, so a reply is fully
 * read as soon as it exists. The static helpers translate protocol values: hex colours to bytes,
 * kebab-case names to enums, fixed word tables for feedback and question kinds in both directions,
 * and lists of questions and outlets with their nested answers and phones. A malformed question or
 * outlet is logged and dropped rather than failing the reply.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// Base of every reply of the loyalty servers: &lt;response type="..." protocol-version="9" ...&gt;.
    /// Constructing a reply parses it.
    /// </summary>
    public abstract class Response
    {
        /// <summary>
        /// Set once, before Parse runs, so every override can read it. XDocument.Parse throws
        /// XmlException on malformed text, so no reply object exists without a root.
        /// </summary>
        protected readonly XElement RootElement;

        public string ProtocolVersion { get; set; }

        protected Response(string responseString)
        {
            RootElement = XDocument.Parse(responseString).Root;
            ProtocolVersion = RootElement.GetAttributeValue("protocol-version");
            // Parse is virtual and runs here, before the derived constructor body. The derived
            // constructors are empty; an assignment added to their bodies would run after Parse
            // and overwrite what it read. Exceptions from Parse escape the constructor.
            Parse();
        }

        /// <summary>
        /// Each override fills its reply's properties from RootElement; calling it again re-reads
        /// the same root.
        /// </summary>
        public abstract void Parse();

        /// <summary>
        /// Hex colour text such as "ff8800" (a leading '#' is allowed) to its bytes; null for empty text.
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            // Null, empty or whitespace-only text gives null rather than an empty array, and the
            // menu tag colour relies on that null to skip the value.
            if (string.IsNullOrWhiteSpace(hex))
            {
                return null;
            }
            // Surrounding spaces are trimmed and every leading '#' is dropped, so " #ff8800 "
            // becomes "ff8800".
            hex = hex.Trim().TrimStart('#');
            // Each byte takes two hex digits: "ff8800" gives 255, 136 and 0. An odd length drops
            // the last digit, so "fff" gives a single byte, 255.
            var bytes = new byte[hex.Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                // Each base-16 pair is read case-insensitively; a pair that is not hex throws
                // FormatException to the caller.
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// An enum value written in kebab-case ("main-screen-bonus-card" for MainScreenBonusCard); the
        /// default for a missing or unknown value.
        /// </summary>
        public static T ParseEnum<T>(string value, T defaultValue) where T : struct
        {
            T result;
            // Dashes are removed and case is ignored, so "main-screen-bonus-card" becomes
            // "mainscreenbonuscard" and matches MainScreenBonusCard. Enum.TryParse also accepts
            // numeric text and returns that number as T.
            if (!string.IsNullOrWhiteSpace(value) && Enum.TryParse(value.Replace("-", ""), true, out result))
            {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// Null or any word other than the three listed gives None. A known value round-trips
        /// through FeedbackTypeToString; None is written as "none", which parses back to None
        /// through the default branch.
        /// </summary>
        public static FeedbackType ParseFeedbackType(string value)
        {
            switch (value)
            {
                case "default":
                    return FeedbackType.Default;
                case "kitchen":
                    return FeedbackType.Kitchen;
                case "service":
                    return FeedbackType.Service;
                default:
                    return FeedbackType.None;
            }
        }

        public static string FeedbackTypeToString(FeedbackType type)
        {
            switch (type)
            {
                case FeedbackType.Default:
                    return "default";
                case FeedbackType.Kitchen:
                    return "kitchen";
                case FeedbackType.Service:
                    return "service";
                default:
                    return "none";
            }
        }

        /// <summary>
        /// Null or an unknown word falls to the default, including "edit-text" itself. That is how
        /// QuestionTypeToString's "edit-text" parses back to EditText.
        /// </summary>
        public static QuestionType ParseQuestionType(string value)
        {
            switch (value)
            {
                case "edit-phone":
                    return QuestionType.EditPhone;
                case "edit-email":
                    return QuestionType.EditEmail;
                case "edit-number":
                    return QuestionType.EditNumber;
                case "date":
                    return QuestionType.Date;
                case "toggle":
                    return QuestionType.Toggle;
                case "combobox":
                    return QuestionType.Combobox;
                case "password":
                    return QuestionType.Password;
                case "multiline-edit-text":
                    return QuestionType.MutliLineEditText;
                case "time":
                    return QuestionType.Time;
                case "text-only":
                    return QuestionType.TextOnly;
                default:
                    return QuestionType.EditText;
            }
        }

        /// <summary>
        /// Inverse of ParseQuestionType: EditText, and any value without its own case, is written
        /// as "edit-text".
        /// </summary>
        public static string QuestionTypeToString(QuestionType type)
        {
            switch (type)
            {
                case QuestionType.EditPhone:
                    return "edit-phone";
                case QuestionType.EditEmail:
                    return "edit-email";
                case QuestionType.EditNumber:
                    return "edit-number";
                case QuestionType.Date:
                    return "date";
                case QuestionType.Toggle:
                    return "toggle";
                case QuestionType.Combobox:
                    return "combobox";
                case QuestionType.Password:
                    return "password";
                case QuestionType.MutliLineEditText:
                    return "multiline-edit-text";
                case QuestionType.Time:
                    return "time";
                case QuestionType.TextOnly:
                    return "text-only";
                default:
                    return "edit-text";
            }
        }

        /// <summary>
        /// Null or unknown meta gives QuestionMeta.Default.
        /// </summary>
        private static QuestionMeta ParseQuestionMeta(string value)
        {
            switch (value)
            {
                case "name":
                    return QuestionMeta.Name;
                case "surname":
                    return QuestionMeta.Surname;
                case "birthdate":
                    return QuestionMeta.Birthdate;
                case "phone":
                    return QuestionMeta.Phone;
                case "email":
                    return QuestionMeta.Email;
                case "zip":
                    return QuestionMeta.Zip;
                default:
                    return QuestionMeta.Default;
            }
        }

        /// <summary>
        /// Null or unknown when-show gives WhenShow.Default.
        /// </summary>
        private static WhenShow ParseWhenShow(string value)
        {
            switch (value)
            {
                case "first-launch":
                    return WhenShow.FirstLaunch;
                case "second-launch":
                    return WhenShow.SecondLaunch;
                case "after-validation":
                    return WhenShow.AfterValidation;
                case "message-box-instead-of-screen":
                    return WhenShow.MessageBoxInsteadOfScreen;
                default:
                    return WhenShow.Default;
            }
        }

        /// <summary>
        /// &lt;listName&gt;&lt;question id="1" type="edit-text" priority="10" required="true" meta="name"
        /// when-show="first-launch"&gt;&lt;text&gt;..&lt;/text&gt;&lt;placeholder&gt;..&lt;/placeholder&gt;
        /// &lt;answers&gt;&lt;answer id="1" priority="1"&gt;text&lt;/answer&gt;*&lt;/answers&gt;&lt;/question&gt;*&lt;/listName&gt;
        /// A question that cannot be read is logged and left out.
        /// </summary>
        public static List<Question> ParseQuestions(XElement element, string listName)
        {
            var questions = new List<Question>();
            // The list element's name is a parameter, so one parser reads questions under
            // delivery-questions, pickup-questions or any other list element.
            foreach (var questionElement in element.GetElementsList(listName, "question"))
            {
                // The try also covers the answers, so one unreadable answer drops its whole
                // question.
                try
                {
                    var answers = new List<Answer>();
                    foreach (var answerElement in questionElement.GetElementsList("answers", "answer"))
                    {
                        answers.Add(new Answer(Convert.ToInt32(answerElement.GetAttributeValue("id")),
                            Convert.ToInt32(answerElement.GetAttributeValue("priority")), answerElement.Value));
                    }
                    // Text and placeholder become empty strings when GetCData returns null.
                    // Required goes through Convert.ToBoolean, so null text gives false and text
                    // other than true or false drops the question.
                    questions.Add(new Question(
                        Convert.ToInt32(questionElement.GetAttributeValue("id")),
                        ParseQuestionType(questionElement.GetAttributeValue("type")),
                        Convert.ToInt32(questionElement.GetAttributeValue("priority")),
                        Convert.ToBoolean(questionElement.GetAttributeValue("required")),
                        questionElement.GetCData("text") ?? "",
                        answers,
                        ParseQuestionMeta(questionElement.GetAttributeValue("meta")),
                        questionElement.GetCData("placeholder") ?? "",
                        ParseWhenShow(questionElement.GetAttributeValue("when-show"))));
                }
                catch (Exception e)
                {
                    // The id is read again for the warning, so the log names the question that was
                    // left out.
                    LpLogger.LOG_W("Cannot parse question: " + questionElement.GetAttributeValue("id"), e);
                }
            }
            // Questions come back in PriorityComparator order, not document order; the answers
            // inside each question keep document order.
            questions.Sort(Question.PriorityComparator);
            return questions;
        }

        /// <summary>
        /// &lt;outlets&gt;&lt;outlet id="1" latitude="55.75" longitude="37.61"&gt;&lt;name&gt;..&lt;/name&gt;&lt;address&gt;..&lt;/address&gt;
        /// &lt;opening-hours&gt;..&lt;/opening-hours&gt;&lt;metro-stations&gt;&lt;metro-station&gt;..&lt;/metro-station&gt;*&lt;/metro-stations&gt;
        /// &lt;phones&gt;&lt;phone to-call="+74951234567"&gt;shown text&lt;/phone&gt;*&lt;/phones&gt;&lt;/outlet&gt;*&lt;/outlets&gt;
        /// (coordinates with '.' as decimal separator).
        /// </summary>
        public static List<Outlet> ParseOutlets(XElement element)
        {
            var outlets = new List<Outlet>();
            foreach (var outletElement in element.GetElementsList("outlets", "outlet"))
            {
                try
                {
                    var metroStations = new List<string>();
                    foreach (var station in outletElement.GetElementsList("metro-stations", "metro-station"))
                    {
                        metroStations.Add(station.Value);
                    }
                    var phones = new List<Phone>();
                    foreach (var phoneElement in outletElement.GetElementsList("phones", "phone"))
                    {
                        // ParsePhone is used for every phone, so a phone without to-call dials its
                        // shown text.
                        phones.Add(ParsePhone(phoneElement));
                    }
                    // Coordinates use InvariantCulture, so "55.75" reads as 55.75 even where the
                    // device culture writes decimals with a comma; null text gives 0. Missing
                    // name, address and opening hours become empty strings.
                    outlets.Add(new Outlet(
                        Convert.ToInt32(outletElement.GetAttributeValue("id")),
                        outletElement.GetCData("name") ?? "",
                        outletElement.GetCData("address") ?? "",
                        Convert.ToDouble(outletElement.GetAttributeValue("latitude"), CultureInfo.InvariantCulture),
                        Convert.ToDouble(outletElement.GetAttributeValue("longitude"), CultureInfo.InvariantCulture),
                        outletElement.GetCData("opening-hours") ?? "",
                        metroStations,
                        phones));
                }
                catch (Exception e)
                {
                    // A failing outlet is logged by id and skipped; the others are still returned,
                    // in document order.
                    LpLogger.LOG_W("Cannot parse outlet: " + outletElement.GetAttributeValue("id"), e);
                }
            }
            return outlets;
        }

        /// <summary>
        /// &lt;phone to-call="+74951234567"&gt;+7 (495) 123-45-67&lt;/phone&gt;; null for a missing element.
        /// </summary>
        public static Phone ParsePhone(XElement phoneElement)
        {
            // Null in gives null out, so callers can pass an optional element straight from a
            // lookup.
            if (phoneElement == null)
            {
                return null;
            }
            var toShow = phoneElement.Value;
            // Without to-call, the shown text is also the number to dial: <phone>112</phone> gives
            // Phone("112", "112").
            var toCall = phoneElement.GetAttributeValue("to-call") ?? toShow;
            return new Phone(toShow, toCall);
        }
    }
}
