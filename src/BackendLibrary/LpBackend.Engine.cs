using System.Linq;
using BackendLibrary.Backend.Blackbox;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;

namespace BackendLibrary
{
    public partial class LpBackend
    {
        /// <summary>
        /// Id of the last opened object (card, category, bill), for the screen that shows it.
        /// </summary>
        public static int LastObjectId { get; set; }

        public BonusCard BonusCard
        {
            get { return Engine.Instance.Model.BonusCard; }
        }

        public Analytics Analytics
        {
            get { return Engine.Instance.Analytics; }
        }

        /// <summary>
        /// The partner's application name; the built-in one until partner info arrives.
        /// </summary>
        public string ApplicationName
        {
            get
            {
                var model = Engine.Instance == null ? null : Engine.Instance.Model;
                if (model != null && model.PartnerInfo != null && !string.IsNullOrEmpty(model.PartnerInfo.ApplicationName))
                {
                    return model.PartnerInfo.ApplicationName;
                }
                return TorriDor.Configuration.Configuration.ApplicationName;
            }
        }

        public ShowMenuCard GetShowMenuCard()
        {
            return Engine.Instance.Model.AllCards.FirstOrDefault(card => card is ShowMenuCard) as ShowMenuCard;
        }
    }
}
