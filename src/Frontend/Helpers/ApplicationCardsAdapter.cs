/*
 * Builds the cells of a RecyclerView list of IMainScreenElement items for one screen type, which
 * subclasses name through GetScreenType. ConvertToAdapterItems tags each element with a
 * Resource.Id value. That id is used as the view type: OnCreateViewHolder looks it up in
 * ItemViewTypes to inflate a layout, and ProceedWithItem uses it to pick a virtual fill hook.
 * GetItemId combines the same tag with the data item's own id, so each row gets a numeric id. Card
 * sizes come from platform configuration and are read once in the constructor, then shared by
 * view-holder creation and the Populate helpers. The id mappings in the constructor,
 * ConvertToAdapterItems, GetViewIdByMainScreenElementType, GetItemId and ProceedWithItem cover the
 * same seventeen item types and must be kept in step.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using BackendLibrary.Backend.ModelFolder;
using Android.Widget;
using Android.Util;
using BackendLibrary;
using BackendLibrary.UserInterface;
using BackendLibrary.Backend.ModelFolder.Cards.Coupons;
using BackendLibrary.LogFolder;
using Utils.Customdrawables;
using BackendLibrary.Utils.i18n;
using TorriDor;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Frontend.Helpers
{
    /// <summary>
    /// Abstract base for the application's card lists: it fixes the element-to-layout mapping and
    /// sizing, while subclasses supply the screen type and override the ProceedWith hooks to bind
    /// data.
    /// </summary>
    public abstract class ApplicationCardsAdapter : UniversalRecyclerAdapter2<IMainScreenElement>
    {
        /// <summary>
        /// Width in pixels of the platform preview icon; OnCreateViewHolder sets the special card
        /// canvas to a third of it.
        /// </summary>
        protected int SectionWideRowWidth;
        /// <summary>
        /// Height in pixels from the gridview_picisonly_size dimension resource, applied to the
        /// card container of most card layouts in OnCreateViewHolder.
        /// </summary>
        protected int SectionHeight;
        /// <summary>
        /// Width and height of the platform menu item preview image, read in the constructor and
        /// kept protected for subclasses.
        /// </summary>
        protected int SectionRowWidth;
        protected int CardImageHeight;

        /// <summary>
        /// The optional pack id is passed unchanged to the base adapter; all size fields are filled
        /// here before any view holder is created.
        /// </summary>
        protected ApplicationCardsAdapter(object elementsPackId = null) : base(elementsPackId)
        {
            // GetMenuItemPreviewImage is called twice, once for its width and once for its height.
            var platformConfiguration = LpBackend.Instance.PlatformConfiguration;
            SectionWideRowWidth = platformConfiguration.GetPreviewIconSize().Width;
            SectionRowWidth = platformConfiguration.GetMenuItemPreviewImage().Width;
            CardImageHeight = platformConfiguration.GetMenuItemPreviewImage().Height;
            // GetDimensionPixelSize turns the dimension resource into whole pixels for the current
            // display density.
            SectionHeight = LpFrontend.Context.Resources.GetDimensionPixelSize(Resource.Dimension.gridview_picisonly_size);

            // The keys are the Resource.Id values that ConvertToAdapterItems gives each item, and
            // OnCreateViewHolder indexes this table by view type, so every id it produces needs an
            // entry here or no layout can be inflated for it.
            ItemViewTypes[Resource.Id.singleImageElement] = Resource.Layout.main_screen_item;
            ItemViewTypes[Resource.Id.feedbackElement] = Resource.Layout.main_screen_feedback;
            ItemViewTypes[Resource.Id.specialCardElement] = Resource.Layout.main_screen_special_card;
            ItemViewTypes[Resource.Id.sectionHeaderElement] = Resource.Layout.main_screen_section_header;
            ItemViewTypes[Resource.Id.wideCardElement] = Resource.Layout.main_screen_wide_card;
            ItemViewTypes[Resource.Id.simpleCardElement] = Resource.Layout.main_screen_card;
            ItemViewTypes[Resource.Id.childSectionCardElement] = Resource.Layout.main_screen_subsection_card;
            ItemViewTypes[Resource.Id.childWideSectionCardElement] = Resource.Layout.main_screen_subsection_card_wide;
            ItemViewTypes[Resource.Id.textElement] = Resource.Layout.main_screen_simple_text;
            ItemViewTypes[Resource.Id.billElement] = Resource.Layout.bills_list_item;
            ItemViewTypes[Resource.Id.deliveryImageCard] = Resource.Layout.application_menu_card;
            ItemViewTypes[Resource.Id.deliveryTextCard] = Resource.Layout.application_menu_card_text;
            ItemViewTypes[Resource.Id.buttonElement] = Resource.Layout.button_text_adapter_element;
            ItemViewTypes[Resource.Id.digitalOrderingMenupositionCard] = Resource.Layout.do_item_card;
            ItemViewTypes[Resource.Id.digitalOrderingCategoryCard] = Resource.Layout.do_category_card;
            ItemViewTypes[Resource.Id.orderStatusCardElement] = Resource.Layout.main_screen_do_status_card;
            ItemViewTypes[Resource.Id.digitalOrderingCategoryDescriptionCard] = Resource.Layout.do_category_description;
        }

        /// <summary>
        /// Subclasses name the screen they show; ConvertToAdapterItems passes it to each element's
        /// GetScreenCardType, so one element can take a different card type on a different screen.
        /// </summary>
        public abstract ApplicationScreenType GetScreenType();

        /// <summary>
        /// Derives a row id as a per-type tag from 1 to 17 plus the data item's id times 100. For
        /// example, a wide card whose card Id is 7 gives 5 + 700 = 705, and a bill with Id 7 gives
        /// 9 + 700 = 709. Types with no data id (image, feedback, text, button, category
        /// description) return only their tag, so every item of one such type gets the same id. Any
        /// failure, or a type that is not matched, ends in -1.
        /// </summary>
        public override long GetItemId(int position)
        {
            try
            {
                // An out-of-range position throws here, and a DataItem of the wrong type makes one
                // of the `as` casts below null. Both are SystemExceptions, so the catch handles
                // them.
                var item = _items[position];
                switch (item.ItemType)
                {
                    case Resource.Id.singleImageElement:
                        return 1;
                    case Resource.Id.feedbackElement:
                        return 2;
                    case Resource.Id.specialCardElement:
                        // Tag 3 plus card Id times 100: a special card with Id 12 gives 1203.
                        return 3 + (item.DataItem as AbstractCard).Id * 100;
                    case Resource.Id.sectionHeaderElement:
                        return 4 + (item.DataItem as AbstractSection).Id * 100;
                    case Resource.Id.wideCardElement:
                        return 5 + (item.DataItem as AbstractCard).Id * 100;
                    case Resource.Id.simpleCardElement:
                        {
                            // A simple card can hold either a card or a section, and both share
                            // tag 6. Any other data type falls through to the break and ends as
                            // -1.
                            if (item.DataItem is AbstractCard)
                                return 6 + (item.DataItem as AbstractCard).Id * 100;
                            if (item.DataItem is AbstractSection)
                                return 6 + (item.DataItem as AbstractSection).Id * 100;
                        }
                        // Reached only when a simple card holds neither an AbstractCard nor an
                        // AbstractSection.
                        break;
                    case Resource.Id.childSectionCardElement:
                        return 7 + (item.DataItem as AbstractSection).Id * 100;
                    case Resource.Id.textElement:
                        return 8;
                    case Resource.Id.billElement:
                        return 9 + (item.DataItem as BackendLibrary.Backend.ModelFolder.Billing.Bill).Id * 100;
                    case Resource.Id.deliveryImageCard:
                        return 10 + (item.DataItem as AbstractCard).Id * 100;
                    case Resource.Id.childWideSectionCardElement:
                        return 11 + (item.DataItem as AbstractSection).Id * 100;
                    case Resource.Id.deliveryTextCard:
                        return 12 + (item.DataItem as AbstractCard).Id * 100;
                    case Resource.Id.buttonElement:
                        return 13;
                    case Resource.Id.digitalOrderingMenupositionCard:
                        return 14 + (item.DataItem as DOMenuPosition).Id * 100;
                    case Resource.Id.digitalOrderingCategoryCard:
                        return 15 + (item.DataItem as DOCategory).Id * 100;
                    case Resource.Id.orderStatusCardElement:
                        // Order status cards use the paid order's OrderId, not an Id property:
                        // OrderId 45 gives 16 + 4500 = 4516.
                        return 16 + (item.DataItem as DOPaidOrder).OrderId * 100;
                    case Resource.Id.digitalOrderingCategoryDescriptionCard:
                        return 17;
                }
            }
            catch (SystemException e)
            {
                // After a caught exception, control continues to the unknown-type warning as well,
                // so two warnings are logged before -1 is returned.
                LpLogger.LOG_W("GetItemId position: " + position, e);
            }
            LpLogger.LOG_W("Unknown ItemType for position: " + position);
            return -1;
        }

        /// <summary>
        /// Inflates the layout mapped to viewType in ItemViewTypes without attaching it to the
        /// parent, then fixes sizes that depend on screen or configuration values. For some view
        /// types it also looks up child views.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            global::Android.Util.Log.Debug("[SZ]", "ApplicationCardsAdapter OnCreateViewHolder " + viewType);
            // viewType is one of the Resource.Id keys stored in the constructor, because items are
            // tagged with those ids.
            AdapterViewHolder viewHolder = new AdapterViewHolder(
                LayoutInflater.From(parent.Context).Inflate(ItemViewTypes[viewType], parent, false));

            // A single image is as wide as the screen and a quarter as tall: a 1080 px screen
            // gives a 1080 x 270 image.
            if (viewType == Resource.Id.singleImageElement)
            {
                View ivDeliveryCardImage = viewHolder.FindViewById<ImageView>(Resource.Id.singleImageElement);
                int screenWidthPix = LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx();
                ivDeliveryCardImage.LayoutParameters.Height = (int)(screenWidthPix / 4d);
                ivDeliveryCardImage.LayoutParameters.Width = screenWidthPix;
            }

            // Устанавливаем высоту для канвы
            if (viewType == Resource.Id.specialCardElement)
            {
                // For example, a preview icon width of 900 px gives a 300 px canvas; integer
                // division drops any remainder.
                viewHolder.FindViewById<ViewGroup>(Resource.Id.cardCanvas).LayoutParameters.Height = SectionWideRowWidth / 3;
            }

            if (viewType == Resource.Id.childSectionCardElement)
            {
                viewHolder.FindViewById<ImageView>(Resource.Id.sectionImage);
                viewHolder.FindViewById<TextView>(Resource.Id.tvText);
            }
            if (viewType == Resource.Id.childWideSectionCardElement)
            {
                viewHolder.FindViewById<ImageView>(Resource.Id.sectionImage);
                viewHolder.FindViewById<TextView>(Resource.Id.tvText);
            }

            if (viewType == Resource.Id.deliveryTextCard)
            {
                viewHolder.FindViewById<AppCompatCheckBox>(Resource.Id.cbSelect);
                viewHolder.FindViewById<TextView>(Resource.Id.previewText);
                viewHolder.FindViewById<TextView>(Resource.Id.tvPrice);
            }

            // Delivery image cards also match here and get SectionHeight first, but the
            // deliveryImageCard block below sets their height again, and its value is the one that
            // stays.
            if (
                (viewType == Resource.Id.simpleCardElement) ||
                (viewType == Resource.Id.wideCardElement) ||
                (viewType == Resource.Id.deliveryImageCard)
            )
            {
                (viewHolder.FindViewById<View>(Resource.Id.cardView).LayoutParameters as ViewGroup.MarginLayoutParams).Height = SectionHeight;

                viewHolder.FindViewById<TextView>(Resource.Id.previewText);
                viewHolder.FindViewById<TextView>(Resource.Id.tvPrice);
                viewHolder.FindViewById<TextView>(Resource.Id.tvPriceUnit);
                viewHolder.FindViewById<TextView>(Resource.Id.unableUseReason);
            }

            if (viewType == Resource.Id.orderStatusCardElement)
            {
                viewHolder.FindViewById<View>(Resource.Id.cardView);
                viewHolder.FindViewById<TextView>(Resource.Id.orderNumberText);
                viewHolder.FindViewById<TextView>(Resource.Id.gloStatus);
                viewHolder.FindViewById<TextView>(Resource.Id.orderStatusText);
            }

            // Delivery image cards are taller than plain cards by 32 dp, which leaves room for the
            // text and price under the image.
            if (viewType == Resource.Id.deliveryImageCard)
            {
                // ApplyDimension converts 32 dp to pixels; at density 2 with SectionHeight 300 the
                // card is 300 + 64 = 364 px tall. The result is cast to int, so any fraction is
                // dropped.
                View cardView = viewHolder.FindViewById<View>(Resource.Id.cardView);
                (cardView.LayoutParameters as ViewGroup.MarginLayoutParams).Height = SectionHeight + (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 32, cardView.Context.Resources.DisplayMetrics);
                viewHolder.FindViewById<TextView>(Resource.Id.previewText);
                viewHolder.FindViewById<TextView>(Resource.Id.tvPrice);
            }

            // Menu position cards add 24 dp to SectionHeight, and this layout also holds the
            // preview image and the order counter canvas.
            if (viewType == Resource.Id.digitalOrderingMenupositionCard)
            {
                View cardView = viewHolder.FindViewById<View>(Resource.Id.cardView);
                (cardView.LayoutParameters as ViewGroup.MarginLayoutParams).Height = SectionHeight + (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 24, cardView.Context.Resources.DisplayMetrics);
                viewHolder.FindViewById<TextView>(Resource.Id.previewText);
                viewHolder.FindViewById<TextView>(Resource.Id.tvPrice);
                viewHolder.FindViewById<ImageView>(Resource.Id.previewImage);
                viewHolder.FindViewById<TextView>(Resource.Id.counterText);
                viewHolder.FindViewById<ViewGroup>(Resource.Id.canvas);
            }

            // Category cards keep the plain SectionHeight with no extra dp.
            if (viewType == Resource.Id.digitalOrderingCategoryCard)
            {
                (viewHolder.FindViewById<View>(Resource.Id.cardView).LayoutParameters as ViewGroup.MarginLayoutParams).Height = SectionHeight;
                viewHolder.FindViewById<TextView>(Resource.Id.previewText);
                viewHolder.FindViewById<TextView>(Resource.Id.tvPriceUnit);
                viewHolder.FindViewById<ImageView>(Resource.Id.previewImage);
                viewHolder.FindViewById<TextView>(Resource.Id.counterText);
                viewHolder.FindViewById<ViewGroup>(Resource.Id.canvas);
            }

            return viewHolder;
        }

        /// <summary>
        /// Maps each element to an AdapterItem whose id matches its card type on this screen,
        /// keeping the input order. Null elements and unknown card types are dropped, so the result
        /// can be shorter than the input; an empty input gives an empty list.
        /// </summary>
        protected IList<AdapterItem> ConvertToAdapterItems(IList<IMainScreenElement> dataItems)
        {
            List<AdapterItem> list = new List<AdapterItem>();
            foreach (var element in dataItems)
            {
                // Null entries are skipped without a log entry.
                if (element == null) continue;

                // The type is asked for anew on each call, so it follows the current GetScreenType
                // of the subclass.
                var elementType = element.GetScreenCardType(GetScreenType());
                switch (elementType)
                {
                    case MainScreenElementType.ImageElement:
                        list.Add(new AdapterItem(element, Resource.Id.singleImageElement));
                        break;
                    case MainScreenElementType.FeedbackElement:
                        list.Add(new AdapterItem(element, Resource.Id.feedbackElement));
                        break;
                    case MainScreenElementType.SectionHeaderElement:
                        list.Add(new AdapterItem(element, Resource.Id.sectionHeaderElement));
                        break;
                    case MainScreenElementType.WideCardElement:
                        list.Add(new AdapterItem(element, Resource.Id.wideCardElement));
                        break;
                    case MainScreenElementType.SimpleCardElement:
                        list.Add(new AdapterItem(element, Resource.Id.simpleCardElement));
                        break;
                    case MainScreenElementType.ChildSectionElement:
                        list.Add(new AdapterItem(element, Resource.Id.childSectionCardElement));
                        break;
                    case MainScreenElementType.ChildSectionWideElement:
                        list.Add(new AdapterItem(element, Resource.Id.childWideSectionCardElement));
                        break;
                    case MainScreenElementType.SpecialCardElement:
                        list.Add(new AdapterItem(element, Resource.Id.specialCardElement));
                        break;
                    case MainScreenElementType.TextElement:
                        list.Add(new AdapterItem(element, Resource.Id.textElement));
                        break;
                    case MainScreenElementType.BillCardElement:
                        list.Add(new AdapterItem(element, Resource.Id.billElement));
                        break;
                    case MainScreenElementType.DeliveryImageCard:
                        list.Add(new AdapterItem(element, Resource.Id.deliveryImageCard));
                        break;
                    case MainScreenElementType.DeliveryTextCard:
                        list.Add(new AdapterItem(element, Resource.Id.deliveryTextCard));
                        break;
                    case MainScreenElementType.ButtonTextElement:
                        list.Add(new AdapterItem(element, Resource.Id.buttonElement));
                        break;
                    case MainScreenElementType.DOCategory:
                        list.Add(new AdapterItem(element, Resource.Id.digitalOrderingCategoryCard));
                        break;
                    case MainScreenElementType.DOMenuPosition:
                        list.Add(new AdapterItem(element, Resource.Id.digitalOrderingMenupositionCard));
                        break;
                    case MainScreenElementType.DOOrderStatusCard:
                        list.Add(new AdapterItem(element, Resource.Id.orderStatusCardElement));
                        break;
                    case MainScreenElementType.DOCategoryDescription:
                        list.Add(new AdapterItem(element, Resource.Id.digitalOrderingCategoryDescriptionCard));
                        break;
                    // An unknown type is logged with the screen type, not the element, and the
                    // element is left out of the list.
                    default:
                        LpLogger.LOG_W("Unkonown ScreenCardType for " + GetScreenType());
                        break;
                }
            }
            // A new list is built on each call; dataItems itself is not changed.
            return list;
        }

        /// <summary>
        /// Gives the same element-type-to-id mapping as ConvertToAdapterItems for one type, without
        /// building an item; an unknown type is logged and gives -1.
        /// </summary>
        public int GetViewIdByMainScreenElementType(MainScreenElementType elementType)
        {
            // -1 marks an element type that has no view here, and callers can test for it.
            int viewId = -1;
            switch (elementType)
            {
                case MainScreenElementType.ImageElement:
                    viewId = Resource.Id.singleImageElement;
                    break;
                case MainScreenElementType.FeedbackElement:
                    viewId = Resource.Id.feedbackElement;
                    break;
                case MainScreenElementType.SectionHeaderElement:
                    viewId = Resource.Id.sectionHeaderElement;
                    break;
                case MainScreenElementType.ChildSectionElement:
                    viewId = Resource.Id.childSectionCardElement;
                    break;
                case MainScreenElementType.ChildSectionWideElement:
                    viewId = Resource.Id.childWideSectionCardElement;
                    break;
                case MainScreenElementType.SpecialCardElement:
                    viewId = Resource.Id.specialCardElement;
                    break;
                case MainScreenElementType.WideCardElement:
                    viewId = Resource.Id.wideCardElement;
                    break;
                case MainScreenElementType.SimpleCardElement:
                    viewId = Resource.Id.simpleCardElement;
                    break;
                case MainScreenElementType.TextElement:
                    viewId = Resource.Id.textElement;
                    break;
                case MainScreenElementType.BillCardElement:
                    viewId = Resource.Id.billElement;
                    break;
                case MainScreenElementType.DeliveryImageCard:
                    viewId = Resource.Id.deliveryImageCard;
                    break;
                case MainScreenElementType.DeliveryTextCard:
                    viewId = Resource.Id.deliveryTextCard;
                    break;
                case MainScreenElementType.ButtonTextElement:
                    viewId = Resource.Id.buttonElement;
                    break;
                case MainScreenElementType.DOCategory:
                    viewId = Resource.Id.digitalOrderingCategoryCard;
                    break;
                case MainScreenElementType.DOMenuPosition:
                    viewId = Resource.Id.digitalOrderingMenupositionCard;
                    break;
                case MainScreenElementType.DOOrderStatusCard:
                    viewId = Resource.Id.orderStatusCardElement;
                    break;
                case MainScreenElementType.DOCategoryDescription:
                    viewId = Resource.Id.digitalOrderingCategoryDescriptionCard;
                    break;
                default:
                    LpLogger.LOG_W("GetViewIdByMainScreenElementType: Unkonown elementType: " + elementType);
                    break;
            }
            return viewId;
        }

        /// <summary>
        /// Routes a bound item to the virtual hook for its view type. Most hooks are empty here, so
        /// a type shows its data only when a subclass overrides the hook; text elements are the one
        /// type with a default fill.
        /// </summary>
        protected override void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, IMainScreenElement dataItem)
        {
            switch (itemType)
            {
                case Resource.Id.singleImageElement:
                    ProceedWithImageElement(viewHolder, dataItem);
                    break;
                case Resource.Id.feedbackElement:
                    ProceedWithFeedbackElement(viewHolder, dataItem);
                    break;
                case Resource.Id.specialCardElement:
                    ProceedWithSpecialCardElement(viewHolder, dataItem);
                    break;
                case Resource.Id.sectionHeaderElement:
                    ProceedWithSectionHeaderElement(viewHolder, dataItem);
                    break;
                case Resource.Id.wideCardElement:
                    ProceedWithWideCardElement(viewHolder, dataItem);
                    break;
                case Resource.Id.simpleCardElement:
                    ProceedWithSimpleCardElement(viewHolder, dataItem);
                    break;
                case Resource.Id.childSectionCardElement:
                    ProceedWithChildSectionElement(viewHolder, dataItem);
                    break;
                // The wide child section shares the hook of the normal child section; only their
                // layouts differ.
                case Resource.Id.childWideSectionCardElement:
                    ProceedWithChildSectionElement(viewHolder, dataItem);
                    break;
                case Resource.Id.textElement:
                    ProceedWithTextElement(viewHolder, dataItem);
                    break;
                // Bill items are filled by ProceedWithCardTextElement.
                case Resource.Id.billElement:
                    ProceedWithCardTextElement(viewHolder, dataItem);
                    break;
                case Resource.Id.deliveryImageCard:
                    ProceedWithDeliveryCardImageElement(viewHolder, dataItem);
                    break;
                case Resource.Id.deliveryTextCard:
                    ProceedWithDeliveryCardTextElement(viewHolder, dataItem);
                    break;
                case Resource.Id.buttonElement:
                    ProceedWithButtonTextElement(viewHolder, dataItem);
                    break;
                case Resource.Id.digitalOrderingCategoryCard:
                    ProceedWithDigitalOrderingCategoryElement(viewHolder, dataItem);
                    break;
                case Resource.Id.digitalOrderingMenupositionCard:
                    ProceedWithDigitalOrderingItemElement(viewHolder, dataItem);
                    break;
                case Resource.Id.orderStatusCardElement:
                    ProceedWithDigitalOrderingStatusCard(viewHolder, dataItem);
                    break;
                case Resource.Id.digitalOrderingCategoryDescriptionCard:
                    ProceedWithDigitalOrderingCategoryDescription(viewHolder, dataItem);
                    break;
                default:
                    LpLogger.LOG_W("ProceedWithItem: Unkonown ProceedWithImageElement for itemType: " + itemType);
                    break;
            }
        }

        public virtual void ProceedWithButtonTextElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem) { }

        public virtual void ProceedWithImageElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem) { }

        public virtual void ProceedWithFeedbackElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithSpecialCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithSectionHeaderElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithWideCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithSimpleCardElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithChildSectionElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        /// <summary>
        /// Default fill for text elements: writes the element's text into the textElement TextView.
        /// </summary>
        public virtual void ProceedWithTextElement(AdapterViewHolder viewHolder, IMainScreenElement element)
        {
            SimpleTextElement textElement = (element as SimpleTextElement);
            // An element that is not a SimpleTextElement gets an empty string, which also clears
            // text left from the view's last use.
            viewHolder.FindViewById<TextView>(Resource.Id.textElement).Text = textElement == null ? "" : textElement.Text;
        }

        public virtual void ProceedWithCardTextElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }


        public virtual void ProceedWithDeliveryCardImageElement(AdapterViewHolder viewHolder, IMainScreenElement element) { }

        public virtual void ProceedWithDeliveryCardTextElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem) { }

        public virtual void ProceedWithDigitalOrderingCategoryElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem) { }

        public virtual void ProceedWithDigitalOrderingItemElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem) { }

        public virtual void ProceedWithDigitalOrderingStatusCard(AdapterViewHolder viewHolder, IMainScreenElement dataItem) { }

        public virtual void ProceedWithDigitalOrderingCategoryDescription(AdapterViewHolder viewHolder, IMainScreenElement dataItem) { }

        #region common methods

        /// <summary>
        /// Fills a shared card layout from a card. Price, price unit and the unable-use reason are
        /// hidden first and then shown again only when the card's type calls for it. A MenuCard
        /// also gets an order counter. The preview image is loaded last if the layout has one. The
        /// layout must contain previewText, tvPrice, tvPriceUnit, unableUseReason, canvas and
        /// counterText, since only the image view is checked for null.
        /// </summary>
        protected async void PopulateCardContent(AdapterViewHolder cardViewHolder, AbstractCard card, int desiredCardWidth, int desiredCardHeight)
        {
            cardViewHolder.FindViewById<TextView>(Resource.Id.previewText).Text = card.PreviewText;

            TextView tvPrice = cardViewHolder.FindViewById<TextView>(Resource.Id.tvPrice);
            TextView tvPriceUnit = cardViewHolder.FindViewById<TextView>(Resource.Id.tvPriceUnit);
            TextView unableUseReason = cardViewHolder.FindViewById<TextView>(Resource.Id.unableUseReason);
            // Views are reused across items, so each optional part is reset to Gone before any
            // item-specific choice.
            unableUseReason.Visibility = ViewStates.Gone;

            tvPrice.Visibility = ViewStates.Gone;
            tvPriceUnit.Visibility = ViewStates.Gone;

            // A Present shows a price only when three things hold: the price text is not blank,
            // the hide_points_everywhere feature is off, and PriceVisible is set.
            if (card is Present)
            {
                bool inPoints;
                string priceTextToShow = (card as Present).GetPriceTextToShow(out inPoints);
                // inPoints comes from GetPriceTextToShow and decides the unit text written below.
                if (!string.IsNullOrWhiteSpace(priceTextToShow) && !LpBackend.Instance.IsFeatureActive("hide_points_everywhere") 
                    && (card as Present).PriceVisible)
                {
                    tvPrice.Visibility = ViewStates.Visible;
                    tvPriceUnit.Visibility = ViewStates.Visible;

                    tvPrice.Text = priceTextToShow;
                    tvPriceUnit.Text = inPoints ? "A" : "";
                }

                // When the present asks for a custom unable-use reason, the reason line shows the
                // localized I18N.SOON text.
                if ((card as Present).NeedToShowUnableUseCustomReason())
                {
                    unableUseReason.Visibility = ViewStates.Visible;
                    unableUseReason.Text = I18N.SOON;
                }

            }

            View canvas = cardViewHolder.FindViewById<View>(Resource.Id.canvas);
            TextView counterText = cardViewHolder.FindViewById<TextView>(Resource.Id.counterText);

            // A MenuCard shows its order counter and, when PriceVisible, its price; unlike
            // Present, there is no blank-text or feature-flag check.
            if (card is MenuCard)
            {
                int orderCount = (card as MenuCard).OrderCount;
                // A count of zero or less hides the counter canvas; any positive count shows it.
                canvas.Visibility = orderCount <= 0 ? ViewStates.Gone : ViewStates.Visible;
                counterText.Text = orderCount.ToString();
                // Counts up to 99 use 20 dp text and counts of 100 or more use 18 dp, so three
                // digits can still fit: 99 gives 20, 100 gives 18.
                counterText.SetTextSize(ComplexUnitType.Dip, orderCount <= 99 ? 20 : 18);
                
                // The price text and unit are set from GetPriceTextToShow, and its out flag picks
                // the unit text.
                if ((card as MenuCard).PriceVisible)
                {
                    bool priceInPoints;
                    String priceTextToShow = (card as MenuCard).GetPriceTextToShow(out priceInPoints);
                    tvPrice.Visibility = ViewStates.Visible;
                    tvPriceUnit.Visibility = ViewStates.Visible;

                    tvPrice.Text = priceTextToShow;
                    tvPriceUnit.Text = priceInPoints ? "A" : "";
                }
            }
            ImageView imageView = cardViewHolder.FindViewById<ImageView>(Resource.Id.previewImage);
            // Some layouts have no previewImage, and for them the image load is skipped.
            if (imageView != null)
            {
                // The string argument joins card id, version and 1 with spaces: Id 42 and Version
                // 3 give "42 3 1", so a new Version gives a different string.
                LoadImageAsynchronously(
                    imageView, card.Id, cardViewHolder,
                    card.PreviewImage.Image, card.Id + " " + card.Version + " " + 1,
                    desiredCardWidth, desiredCardHeight);
            }
        }

        /// <summary>
        /// Fills a menu item card: it sets the text, the tag label, the order counter, the price,
        /// the badge icons and the preview image. Badges are rebuilt from card.BageTypes on every
        /// bind. The layout must contain menuItemTagOnImageText, tvPrice, canvas, counterText and
        /// bageBox; only unableUseReason and previewImage are checked for null.
        /// </summary>
        protected async void PopulateMenuCardContent(AdapterViewHolder cardViewHolder, MenuCard card, int desiredCardWidth, int desiredCardHeight)
        {
            cardViewHolder.FindViewById<TextView>(Resource.Id.previewText).Text = card.PreviewText;

            TextView menuItemTagOnImageText = cardViewHolder.FindViewById<TextView>(Resource.Id.menuItemTagOnImageText);
            // The tag label is hidden for a null or empty tag and shown otherwise.
            menuItemTagOnImageText.Visibility = string.IsNullOrEmpty(card.Tag) ? ViewStates.Gone : ViewStates.Visible;
            menuItemTagOnImageText.Text = card.Tag;
            // TagColor is read as red, green and blue from its first three entries, so it needs at
            // least three; when it is null the background is not set here.
            if (card.TagColor != null)
            {
                menuItemTagOnImageText.SetBackgroundColor(new Color((short)card.TagColor[0], (short)card.TagColor[1], (short)card.TagColor[2]));
            }

            TextView tvPrice = cardViewHolder.FindViewById<TextView>(Resource.Id.tvPrice);

            TextView unableUseReason = cardViewHolder.FindViewById<TextView>(Resource.Id.unableUseReason);
            // This layout may have no unableUseReason view, so the view is checked before it is
            // hidden.
            if (unableUseReason != null) unableUseReason.Visibility = ViewStates.Gone;

            View canvas = cardViewHolder.FindViewById<View>(Resource.Id.canvas);
            TextView counterText = cardViewHolder.FindViewById<TextView>(Resource.Id.counterText);

            ViewGroup bageBox = cardViewHolder.FindViewById<ViewGroup>(Resource.Id.bageBox);
            // The icon font is loaded from bageBox's context before the box is cleared; each badge
            // TextView below uses it.
            Typeface typeface = FontsLoader.LoadTypeface(bageBox.Context, "icon_fonts.ttf");
            // Views are reused, so badges from an earlier item are removed before this card's
            // badges are added.
            bageBox.RemoveAllViews();

            if (card != null)
            {
                // The counter rules match PopulateCardContent, but with smaller text: 16 dp for
                // counts up to 99 and 13 dp from 100.
                int orderCount = card.OrderCount;
                canvas.Visibility = orderCount <= 0 ? ViewStates.Gone : ViewStates.Visible;
                counterText.Text = orderCount.ToString();
                counterText.SetTextSize(ComplexUnitType.Dip, orderCount <= 99 ? 16 : 13);

                if (card.PriceVisible)
                {
                    bool priceInPoints;
                    String priceTextToShow = card.GetPriceTextToShow(out priceInPoints);
                    // When PriceVisible is set but there is no price text, the price view is
                    // hidden.
                    if (priceTextToShow == null)
                    {
                        tvPrice.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        tvPrice.Visibility = ViewStates.Visible;
                        tvPrice.Text = priceTextToShow;
                    }
                }
                else
                {
                    // Invisible, not Gone, keeps the price's space in the layout, so the card's
                    // layout does not shift when there is no price.
                    tvPrice.Visibility = ViewStates.Invisible;
                }
            }

            // Each badge type adds one round colored badge with its icon-font text. Hot1, Hot2 and
            // Hot3 share one red tone and Vegan uses green.
            foreach (BadgeType badge in card.BageTypes)
            {
                // Any BadgeType not listed below still adds a view, with default(Color) as the
                // circle and no text.
                Color badgeColor = default(Color);
                String badgeText = null;
                switch (badge)
                {
                    case BadgeType.Hot1:
                        badgeColor = Color.Argb(255, 225, 65, 65);
                        badgeText = "5";
                        break;
                    case BadgeType.Hot2:
                        badgeColor = Color.Argb(255, 225, 65, 65);
                        badgeText = "6";
                        break;
                    case BadgeType.Hot3:
                        badgeColor = Color.Argb(255, 225, 65, 65);
                        badgeText = "7";
                        break;
                    case BadgeType.Vegan:
                        badgeColor = Color.Argb(255, 105, 165, 79);
                        badgeText = "4";
                        break;
                }

                // Each badge is a new TextView in white 24 dp text, drawn on a ColorCircleDrawable
                // of the badge color.
                TextView badgeView = new TextView(bageBox.Context);
                badgeView.SetTypeface(typeface, TypefaceStyle.Normal);
                badgeView.Text = badgeText;
                badgeView.SetTextColor(Color.White);
                badgeView.SetTextSize(ComplexUnitType.Dip, 24);
                badgeView.SetBackgroundDrawable(new ColorCircleDrawable(badgeColor));
                // 4 dp becomes pixels for this display; the padding goes on the left, right and
                // bottom, and the top is 0.
                int badgePaddingPx = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, bageBox.Context.Resources.DisplayMetrics);
                badgeView.SetPadding(badgePaddingPx, 0, badgePaddingPx, badgePaddingPx);
                bageBox.AddView(badgeView);
            }

            // The image load works as in PopulateCardContent, with the same id, version and 1
            // string.
            ImageView imageView = cardViewHolder.FindViewById<ImageView>(Resource.Id.previewImage);
            if (imageView != null)
            {
                LoadImageAsynchronously(
                    imageView, card.Id, cardViewHolder,
                    card.PreviewImage.Image, card.Id + " " + card.Version + " " + 1,
                    desiredCardWidth, desiredCardHeight);
            }
        }

        /// <summary>
        /// Fills a card layout from a section instead of a card: the header text goes in
        /// previewText, and the tag, price, price unit and reason views are all hidden. A
        /// MenuCategory shows its order counter, and the header image is loaded when the layout has
        /// a preview image.
        /// </summary>
        protected async void PopulateCardContent(AdapterViewHolder cardViewHolder, AbstractSection section, int desiredCardWidth, int desiredCardHeight)
        {
            cardViewHolder.FindViewById<TextView>(Resource.Id.previewText).Text = section.HeaderText;

            // A section never shows a menu item tag, so a reused view must not keep one.
            cardViewHolder.FindViewById<TextView>(Resource.Id.menuItemTagOnImageText).Visibility = ViewStates.Gone;

            TextView tvPrice = cardViewHolder.FindViewById<TextView>(Resource.Id.tvPrice);
            TextView tvPriceUnit = cardViewHolder.FindViewById<TextView>(Resource.Id.tvPriceUnit);
            TextView unableUseReason = cardViewHolder.FindViewById<TextView>(Resource.Id.unableUseReason);
            unableUseReason.Visibility = ViewStates.Gone;

            tvPrice.Visibility = ViewStates.Gone;
            tvPriceUnit.Visibility = ViewStates.Gone;

            View canvas = cardViewHolder.FindViewById<View>(Resource.Id.canvas);
            TextView counterText = cardViewHolder.FindViewById<TextView>(Resource.Id.counterText);

            // A category's order count comes from GetOrderCount, and the same counter rules apply:
            // hidden at zero or less, 20 dp up to 99, 18 dp from 100.
            if (section is MenuCategory)
            {
                int orderCount = (section as MenuCategory).GetOrderCount();
                canvas.Visibility = orderCount <= 0 ? ViewStates.Gone : ViewStates.Visible;
                counterText.Text = orderCount.ToString();
                counterText.SetTextSize(ComplexUnitType.Dip, orderCount <= 99 ? 20 : 18);
            }

            // The image comes from HeaderImage, and the string is built from the section's own id
            // and version.
            ImageView imageView = cardViewHolder.FindViewById<ImageView>(Resource.Id.previewImage);
            if (imageView != null)
            {
                LoadImageAsynchronously(
                    imageView, section.Id, cardViewHolder,
                    section.HeaderImage.Image, section.Id + " " + section.Version + " " + 1,
                    desiredCardWidth, desiredCardHeight);
            }
        }

        #endregion
    }
}
