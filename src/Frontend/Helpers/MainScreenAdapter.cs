/*
 * Fills the main screen's list from the backend and turns taps into backend calls.
 * GetAdapterItemList fetches the elements, records the card ids and converts them. The base
 * adapter then calls the ProceedWith method that matches each element's layout. That method fills
 * the views and tags every clickable view with a kind constant and an element id. OnClick reads
 * both tags back and picks the backend call by kind. Button elements are the exception: each keeps
 * its own click handler, tracked per button in _buttonHandlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.Utils.Messages;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using TorriDor;
using TorriDor.Utils.UserInterface;

namespace Frontend.Helpers
{
    /// <summary>
    /// The main screen's card grid. A tap on a card opens it through the backend; a section
    /// header's "more" button opens the whole section.
    /// </summary>
    public class MainScreenAdapter : ApplicationCardsAdapter
    {
        /// <summary>
        /// Kind tags stored on clickable views under ItemTypeKey. OnClick switches on them, so each
        /// value must stay distinct and every kind passed to SetClick needs a case there.
        /// </summary>
        private const int CardItem = 1;
        private const int SectionItem = 2;
        private const int BillItem = 3;
        private const int MenuItem = 4;
        private const int OrderItem = 5;
        private const int FeedbackItem = 6;

        /// <summary>
        /// Replaced rather than cleared on each rebuild, so a set obtained earlier from
        /// LoadedCardIds keeps the old ids.
        /// </summary>
        private HashSet<int> _loadedCardIds = new HashSet<int>();

        public MainScreenAdapter() : base()
        {
        }

        /// <summary>
        /// Ids of the cards the list was last built with.
        /// </summary>
        public HashSet<int> LoadedCardIds
        {
            get { return _loadedCardIds; }
        }

        public override ApplicationScreenType GetScreenType()
        {
            return ApplicationScreenType.MainScreen;
        }

        protected override IList<AdapterItem> GetAdapterItemList()
        {
            var elements = LpBackend.Instance.GetMainScreenCards();
            // Only AbstractCard elements count; sections, paid orders and other elements are left
            // out even when they have ids.
            _loadedCardIds = new HashSet<int>(elements.OfType<AbstractCard>().Select(card => card.Id));
            return ConvertToAdapterItems(elements);
        }

        /// <summary>
        /// Id used to match an element across rebuilds: the card or section id, the order id for
        /// paid orders, and -1 for every other kind, which can then be matched only by reference.
        /// </summary>
        protected override int GetElementId(IMainScreenElement dataItem)
        {
            if (dataItem is AbstractCard)
            {
                return (dataItem as AbstractCard).Id;
            }
            if (dataItem is AbstractSection)
            {
                return (dataItem as AbstractSection).Id;
            }
            if (dataItem is DOPaidOrder)
            {
                return (dataItem as DOPaidOrder).OrderId;
            }
            return -1;
        }

        /// <summary>
        /// Position of the element in the list, or -1.
        /// </summary>
        public int GetAdapterPositionByDataItem(IMainScreenElement dataItem)
        {
            // Returns -1 both for a null element and for an empty list.
            if (dataItem == null || ItemCount == 0)
            {
                return -1;
            }
            for (int i = 0; i < _items.Count; i++)
            {
                var element = _items[i].DataItem;
                // A match is the same object, or an element of exactly the same type with the same
                // id other than -1. The type check keeps card 5 from matching section 5, and the
                // -1 check keeps id-less elements, such as two feedback cards, from matching each
                // other.
                if (ReferenceEquals(element, dataItem)
                    || (element.GetType() == dataItem.GetType() && GetElementId(element) != -1 && GetElementId(element) == GetElementId(dataItem)))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The tap opens the card whether it lands on the item or on the card's own frame.
        /// </summary>
        private void SetCardClick(AdapterViewHolder viewHolder, int kind, int id)
        {
            // The row and its inner cardView get the same tags, so OnClick reads the same kind and
            // id whichever one took the tap; a layout without cardView relies on the row alone.
            SetClick(viewHolder.ItemView, kind, id);
            var cardView = viewHolder.FindViewById<View>(Resource.Id.cardView);
            if (cardView != null)
            {
                SetClick(cardView, kind, id);
            }
        }

        private void SetClick(View view, int kind, int id)
        {
            // The adapter is the listener for every tagged view, so all these taps go through
            // OnClick's one switch.
            view.SetTag(Resource.Id.ItemTypeKey, kind);
            view.SetTag(Resource.Id.ItemKey, id);
            view.SetOnClickListener(this);
        }

        public override void ProceedWithSpecialCardElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            var card = element as Card;
            if (card == null)
            {
                return;
            }

            // A layout for this element must contain previewText, which is written without a null
            // check; previewImage is optional.
            viewHolder.FindViewById<TextView>(Resource.Id.previewText).Text = card.PreviewText;
            var imageView = viewHolder.FindViewById<ImageView>(Resource.Id.previewImage);
            if (imageView != null)
            {
                // The string argument joins id, version and a trailing 1, so card 12 at version 3
                // gives "12 3 1"; a new version gives a new string. The picture is requested one
                // third as high as the wide row is wide.
                LoadImageAsynchronously(imageView, card.Id, viewHolder, card.PreviewImage.Image,
                    card.Id + " " + card.Version + " " + 1, SectionWideRowWidth, SectionWideRowWidth / 3);
            }
            SetCardClick(viewHolder, CardItem, card.Id);
        }

        public override void ProceedWithWideCardElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            // Wide and simple cards differ only in the width handed to PopulateCardContent.
            ProceedWithCard(viewHolder, element, SectionWideRowWidth);
        }

        public override void ProceedWithSimpleCardElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            ProceedWithCard(viewHolder, element, SectionRowWidth);
        }

        private void ProceedWithCard(AdapterViewHolder viewHolder, IMainScreenElement element, int width)
        {
            // A section drawn as a card gets the SectionItem kind, so tapping it opens the whole
            // section just as the header's more button does. Elements of any other type are left
            // untouched.
            if (element is AbstractCard)
            {
                var card = element as AbstractCard;
                PopulateCardContent(viewHolder, card, width, CardImageHeight);
                SetCardClick(viewHolder, CardItem, card.Id);
            }
            else if (element is AbstractSection)
            {
                var section = element as AbstractSection;
                PopulateCardContent(viewHolder, section, width, CardImageHeight);
                SetCardClick(viewHolder, SectionItem, section.Id);
            }
        }

        public override void ProceedWithSectionHeaderElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            var section = element as AbstractSection;
            if (section == null)
            {
                return;
            }

            viewHolder.FindViewById<TextView>(Resource.Id.sectionHeaderTitle).Text = section.HeaderText;

            // The button is shown only when the section holds more than the main screen shows.
            var moreButton = viewHolder.FindViewById<Button>(Resource.Id.sectionHeaderShowMoreButton);
            var parentSection = section as ParentSection;
            // Only a ParentSection can show the button. For example, 7 cards with CardsCountToShow
            // 4 shows it, 4 with 4 hides it, and other section types always hide it.
            var hasMore = parentSection != null && parentSection.Cards.Count > parentSection.CardsCountToShow;
            moreButton.Visibility = hasMore ? ViewStates.Visible : ViewStates.Gone;
            moreButton.SetIconFontSymbol(FontsLoader.IconFontSymbols.More);
            // The click is wired even when the button is gone; a gone view takes no taps.
            SetClick(moreButton, SectionItem, section.Id);
        }

        public override void ProceedWithChildSectionElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            var section = element as AbstractSection;
            if (section == null)
            {
                return;
            }

            viewHolder.FindViewById<TextView>(Resource.Id.tvText).Text = section.HeaderText;
            var imageView = viewHolder.FindViewById<ImageView>(Resource.Id.sectionImage);
            // The child-section image is requested at the normal row width and card height. Its
            // string ends in 2, which sets it apart from the special card's "1" string.
            LoadImageAsynchronously(imageView, section.Id, viewHolder, section.HeaderImage.Image,
                section.Id + " " + section.Version + " " + 2, SectionRowWidth, CardImageHeight);
            SetClick(viewHolder.ItemView, SectionItem, section.Id);
        }

        public override void ProceedWithImageElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem)
        {
            // The partner image is passed only once the backend reports it loaded; otherwise null
            // goes in, with -1 as id and a fixed string. On a 1080-pixel-wide screen the picture
            // is requested at 1080 by 270.
            var partnerImage = LpBackend.Instance.PartnerImage;
            var imageView = viewHolder.FindViewById<ImageView>(Resource.Id.singleImageElement);
            int screenWidth = LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx();
            LoadImageAsynchronously(imageView, -1, viewHolder, partnerImage == null || !partnerImage.IsLoaded() ? null : partnerImage.Image,
                "partner image", screenWidth, screenWidth / 4);
        }

        public override void ProceedWithFeedbackElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            var feedbackCard = element as FeedbackMessageCard;
            if (feedbackCard == null)
            {
                return;
            }

            viewHolder.FindViewById<TextView>(Resource.Id.feedback_hint_text).Text = feedbackCard.MessageText;
            viewHolder.FindViewById<RatingBar>(Resource.Id.feedback_rating).Rating = feedbackCard.CurrentRating;
            var button = viewHolder.FindViewById<Button>(Resource.Id.button_send);
            button.Text = I18N.LEAVE_FEEDBACK;
            // The button and the row both carry FeedbackItem with id -1. OnClick ignores the id
            // for this kind and looks the feedback card up in the list instead.
            SetClick(button, FeedbackItem, -1);
            SetClick(viewHolder.ItemView, FeedbackItem, -1);
        }

        public override void ProceedWithCardTextElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            var bill = element as Bill;
            if (bill == null)
            {
                return;
            }

            viewHolder.FindViewById<TextView>(Resource.Id.previewText).Text = bill.PreviewText;
            // Bills get the BillItem kind, so a tap goes to the same backend call the billing list
            // uses.
            SetCardClick(viewHolder, BillItem, bill.Id);
        }

        public override void ProceedWithButtonTextElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem)
        {
            var buttonElement = dataItem as ButtonTextElement;
            if (buttonElement == null)
            {
                return;
            }

            var button = viewHolder.FindViewById<Button>(Resource.Id.button_text);
            button.Text = buttonElement.Text;
            // One handler per button: the one of the element bound before is taken off.
            EventHandler oldHandler;
            if (_buttonHandlers.TryGetValue(button, out oldHandler))
            {
                button.Click -= oldHandler;
            }
            // The lambda captures this element. If the handler were not detached on the next bind,
            // one tap would run the actions of every element the button had shown. A null Action
            // does nothing.
            EventHandler handler = (sender, args) => buttonElement.Action?.Invoke(sender, args);
            _buttonHandlers[button] = handler;
            button.Click += handler;
        }

        /// <summary>
        /// Maps each button view to the handler attached last, so that handler can be taken off on
        /// the next bind.
        /// </summary>
        private readonly Dictionary<Button, EventHandler> _buttonHandlers = new Dictionary<Button, EventHandler>();

        public override void ProceedWithDeliveryCardImageElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            var menuCard = element as MenuCard;
            if (menuCard == null)
            {
                return;
            }

            // Menu image cards and menu text rows share the MenuItem kind, so both open the item
            // through the backend.
            PopulateMenuCardContent(viewHolder, menuCard, SectionRowWidth, CardImageHeight);
            SetCardClick(viewHolder, MenuItem, menuCard.Id);
        }

        public override void ProceedWithDeliveryCardTextElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem)
        {
            var menuCard = dataItem as MenuCard;
            if (menuCard == null)
            {
                return;
            }

            viewHolder.FindViewById<TextView>(Resource.Id.previewText).Text = menuCard.PreviewText;
            bool priceInPoints;
            viewHolder.FindViewById<TextView>(Resource.Id.tvPrice).Text = menuCard.GetPriceTextToShow(out priceInPoints);
            // The checkbox is checked for any OrderCount above 0.
            viewHolder.FindViewById<CompoundButton>(Resource.Id.cbSelect).Checked = menuCard.OrderCount > 0;
            SetCardClick(viewHolder, MenuItem, menuCard.Id);
        }

        public override void ProceedWithDigitalOrderingStatusCard(AdapterViewHolder viewHolder, IMainScreenElement dataItem)
        {
            var order = dataItem as DOPaidOrder;
            if (order == null)
            {
                return;
            }

            viewHolder.FindViewById<TextView>(Resource.Id.orderNumberText).Text = order.GetFormattedNumber();
            viewHolder.FindViewById<TextView>(Resource.Id.gloStatus).SetIconFontSymbol(FontsLoader.IconFontSymbols.Timer);
            viewHolder.FindViewById<TextView>(Resource.Id.orderStatusText).Text = order.StatusString;
            // The tag holds the order id, which OnClick looks up again among the backend's current
            // orders.
            SetCardClick(viewHolder, OrderItem, order.OrderId);
        }

        public override void OnClick(View v)
        {
            // Tags come back as Java objects, so they pass through their string form to become
            // ints; a stored 3 reads as "3" and then 3.
            var kind = Convert.ToInt32(v.GetTag(Resource.Id.ItemTypeKey).ToString());
            var id = Convert.ToInt32(v.GetTag(Resource.Id.ItemKey).ToString());

            switch (kind)
            {
                case CardItem:
                    LpBackend.Instance.OnClickedCardOnMainScreen(id);
                    break;
                case SectionItem:
                    LpBackend.Instance.OnClickedMoreButtonOnMainScreenSectionAndroid(id);
                    break;
                case BillItem:
                    LpBackend.Instance.OnClickedBillOnBillingsListScreen(id);
                    break;
                case MenuItem:
                    LpBackend.Instance.OnClickedMenuItemOnDeliveryCategoryScreen(id);
                    break;
                case OrderItem:
                    // The order is found at tap time. If it has left the backend's list since the
                    // row was drawn, the tap does nothing.
                    var order = LpBackend.Instance.DOEngine.Orders.FirstOrDefault(o => o.OrderId == id);
                    if (order != null)
                    {
                        LpBackend.Instance.Frontend.ShowDOOrderScreen(order);
                    }
                    break;
                case FeedbackItem:
                    // The first FeedbackMessageCard in the list supplies the text; with none, no
                    // message is created.
                    var feedbackCard = _items.Select(item => item.DataItem).OfType<FeedbackMessageCard>().FirstOrDefault();
                    if (feedbackCard != null)
                    {
                        ApplicationMessage.CreateLeaveFeedbackAfterBonusCardValidationMessage(feedbackCard.MessageText, true, true);
                    }
                    break;
            }
        }
    }
}
