using System.Collections.Generic;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards.LoyaltyCards;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using BackendLibrary.Backend.ModelFolder.Questions;
using BackendLibrary.Backend.TasksFolder;
using BackendLibrary.SocialNetworks;
using BackendLibrary.UserInterface;

namespace BackendLibrary
{
    /// <summary>
    /// Members the Android screens call: the element lists of the card screens, the loyalty
    /// cards, the push token, gift certificate and Facebook like steps, connectivity changes.
    /// </summary>
    public partial class LpBackend
    {
        public DiscountCard DiscountCard
        {
            get { return Engine.Instance.Model == null ? null : Engine.Instance.Model.DiscountCard; }
        }

        /// <summary>
        /// The push registration token, set with SetDeviceToken; empty until registered.
        /// </summary>
        public string DeviceToken
        {
            get { return Engine.Instance.Model == null ? null : Engine.Instance.Model.DeviceToken; }
        }

        /// <summary>
        /// A post the user made in a social network; sent with the next sync.
        /// </summary>
        public void AddSocialPost(SocialPost post)
        {
            lock (Model.Lock)
            {
                Engine.Instance.Model.UserSocialPosts.Add(post);
            }
            Engine.ScheduleSaveModelImmediately();
        }

        /// <summary>
        /// The main screen, top to bottom: the orders in progress, the pending feedback request,
        /// then each section shown with its header, its first cards (the loyalty cards are in their
        /// section) and its child sections.
        /// </summary>
        public List<IMainScreenElement> GetMainScreenCards()
        {
            var elements = new List<IMainScreenElement>();
            var model = Engine.Instance.Model;
            if (model == null)
            {
                return elements;
            }

            lock (Model.Lock)
            {
                if (DOEngine != null && DOEngine.Orders != null)
                {
                    elements.AddRange(DOEngine.Orders);
                }
                if (model.CurrentFeedbackMessage != null && model.CurrentFeedbackMessage.NeedToShow())
                {
                    elements.Add(new FeedbackMessageCard(model.CurrentFeedbackMessage.CurrentRating));
                }
                foreach (var section in model.SectionsToView.OfType<ParentSection>())
                {
                    elements.Add(section);
                    elements.AddRange(section.Cards.Take(section.CardsCountToShow));
                    elements.AddRange(section.ChildSections.Where(child => child.IsVisibile()));
                }
            }
            return elements;
        }

        /// <summary>
        /// One section on its own screen: its header (a child section has none), all its cards and
        /// its child sections.
        /// </summary>
        public List<IMainScreenElement> GetFullSectionScreenCards(int sectionId)
        {
            var elements = new List<IMainScreenElement>();
            var section = GetSection(sectionId);
            if (section == null)
            {
                return elements;
            }

            lock (Model.Lock)
            {
                if (section.GetScreenCardType(ApplicationScreenType.FullSectionScreen) == MainScreenElementType.SectionHeaderElement)
                {
                    elements.Add(section);
                }
                elements.AddRange(section.Cards);
                var parentSection = section as ParentSection;
                if (parentSection != null)
                {
                    elements.AddRange(parentSection.ChildSections.Where(child => child.IsVisibile()));
                }
            }
            return elements;
        }

        /// <summary>
        /// After the picture the user chooses the certificate.
        /// </summary>
        public void OnClickedGiftCertificateImage(GiftCertificateImage certificateImage)
        {
            if (certificateImage == null)
            {
                return;
            }
            LastObjectId = certificateImage.Id;
            Frontend.ShowGiftCertificateItemScreen(certificateImage);
        }

        /// <summary>
        /// After the certificate the form asks where to send it; the e-mail of the personal info
        /// is offered.
        /// </summary>
        public void OnClickedGiftCertificateItem(GiftCertificateItem giftCertificateItem, GiftCertificateImage certificateImage)
        {
            if (giftCertificateItem == null || certificateImage == null)
            {
                return;
            }
            var emailQuestion = PersonalInfoQuestions.FirstOrDefault(question => question.Type == QuestionType.EditEmail);
            var email = emailQuestion == null || emailQuestion.EnteredAnswer == null ? "" : emailQuestion.EnteredAnswer.ToString();
            Frontend.ShowGiftCertificateFormScreen(giftCertificateItem, certificateImage, email);
        }

        /// <summary>
        /// The Facebook like screen saw the user like the page of the card it was opened for.
        /// </summary>
        public void OnLikeFacebookDetected()
        {
            var card = CurrentLikedFacebookCard;
            if (card == null)
            {
                return;
            }
            var like = new Like(card.Id, card.GroupId, true, false);
            if (FacebookAccount != null)
            {
                FacebookAccount.Likes.Add(like);
            }
            OnExitFollowGroupFacebookScreen(card, like, true);
        }

        /// <summary>
        /// The device lost or got a network: without one there is no internet; with one the
        /// server is pinged to learn whether it can be reached.
        /// </summary>
        public void SetConnectionType(NetworkState networkState)
        {
            if (!Engine.IsRunning())
            {
                return;
            }
            if (networkState == NetworkState.NoInternetConnection)
            {
                Engine.NetworkState = NetworkState.NoInternetConnection;
            }
            else
            {
                Engine.ScheduleTaskImmediately(new SmartPingTask());
            }
        }
    }
}
