/*
 * Shows one digital ordering category as a two-column card grid. OnCreate reads the category id
 * from the launching intent and looks it up in the backend engine's category list, finishing at
 * once if nothing matches. Otherwise it sets the title, builds the RecyclerView with a grid
 * layout, span lookup and decorator, and turns the points action on only when some position is a
 * gift. The nested adapter looks the category up again each time it builds its item list, so the
 * refreshes in OnStart and on preview-image updates show current data. Each card stores its
 * element type name and id as view tags, and OnClick reads them back to open a menu position or
 * pass a gift id to the backend.
 */
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.UserInterface;
using Frontend.Helpers;
using Java.Lang;
using TorriDor;

namespace Frontend.Activities.DigitalOrdering
{
    [Activity(
        Theme = "@style/SyveTorTheme",
        LaunchMode = Android.Content.PM.LaunchMode.SingleTop,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class DigitalOrderingCategoryActivity : DigitalOrderingBaseActivity
    {
        /// <summary>
        /// Intent extra key for the category id. When the extra is missing, the lookup uses -1,
        /// which matches only a category whose id really is -1.
        /// </summary>
        public const string CategoryId = "CategoryId";

        CategoryMenuAdapter _adapter;
        DOCategory _category;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.DigitalOrderingCategoryLayout);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Cleared before the lookup, so an early finish leaves the points action off; the real
            // value is assigned from hasGifts further down.
            _showPointsAction = false;

            var categoryId = Intent.GetIntExtra(CategoryId, -1);

            _category = LpBackend.Instance.DOEngine.Categories.FirstOrDefault(c => c.Id == categoryId);
            if (_category == null)
            {
                // Android goes straight to destruction when Finish is called inside OnCreate, so
                // OnStart never touches the still-null _adapter.
                Finish();
                return;
            }

            SupportActionBar.Title = _category.Title;

            var categoriesView = FindViewById<RecyclerView>(Resource.Id.categoryRecycler);

            // The id is passed as a boxed int because GetAdapterItemList unboxes ElementsPackId
            // with an int cast.
            _adapter = new CategoryMenuAdapter(categoryId)
            {
                HasStableIds = true
            };

            categoriesView.HasFixedSize = true;

            // Two columns; the span lookup built on the adapter decides how many of them each item
            // takes.
            var layoutManager = new GridLayoutManager(this, 2);
            layoutManager.SetSpanSizeLookup(new ApplicationCardsSpanSizeLookup(_adapter));

            categoriesView.SetLayoutManager(layoutManager);
            categoriesView.AddItemDecoration(new ApplicationCardsItemDecorator(this));
            categoriesView.SetAdapter(_adapter);

            var hasGifts = false;
            // смотрим наличие подарков среди позиций категории
            foreach (IMainScreenElement position in _category.GetPositionsViews())
            {
                // The loop does not stop early, but any single gift is enough to set the flag.
                if (position is DOGiftPosition)
                    hasGifts = true;
            }

            // отступы бывают только у кафе и у категорий
            if (_category.GetPositionsViews().Count > 0 && _category.GetPositionsViews()[0] is DOCategory)
            {
                // The padding is cleared only when the first position is itself a subcategory; an
                // empty category keeps the layout padding.
                categoriesView.SetPadding(0, 0, 0, 0);
            }

            _showPointsAction = hasGifts;
            InitCartBar();
        }

        protected override void OnStart()
        {
            base.OnStart();

            // Runs each time the activity becomes visible again, so the cart bar and the
            // added-count badges reflect changes made on other screens.
            UpdateCartBar();
            _adapter.Update();
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            // -1 covers a null bundle and a missing key; it matches no case, so no refresh
            // happens.
            var updateType = -1;

            if (bundle != null && bundle.ContainsKey("UPDATE_TYPE"))
                updateType = bundle.GetInt("UPDATE_TYPE");

            switch (updateType)
            {
                // Only these two preview-image update types rebuild the cards; every other update
                // type is ignored.
                case Consts.UpdatePreviewImage:
                case Consts.UpdateDOPositionPreviewImage:
                    _adapter.Update();
                    break;
            }
        }

        class CategoryMenuAdapter : ApplicationCardsAdapter
        {
            public CategoryMenuAdapter(object elementsPackId = null) : base(elementsPackId)
            {
            }

            protected override System.Collections.Generic.IList<UniversalRecyclerAdapter2<IMainScreenElement>.AdapterItem> GetAdapterItemList()
            {
                // The category is fetched again on every rebuild instead of reusing the activity's
                // _category. If it is no longer present, the null-conditional passes null
                // positions on.
                var category = LpBackend.Instance.DOEngine.Categories.FirstOrDefault(c => c.Id == (int) ElementsPackId);
                var posotions = category?.GetPositionsViews();

                return ConvertToAdapterItems(posotions);
            }

            public override ApplicationScreenType GetScreenType()
            {
                return ApplicationScreenType.DOCategoryScreen;
            }

            public override void ProceedWithTextElement(AdapterViewHolder viewHolder, IMainScreenElement element)
            {
                viewHolder.FindViewById<TextView>(Resource.Id.titleText).Text = (element as SimpleTextElement).Text;
            }

            public override void ProceedWithDigitalOrderingItemElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem)
            {
                var position = dataItem as DOMenuPosition;

                var cardView = viewHolder.FindViewById(Resource.Id.menuItemCard);
                // The type name and id tags are what OnClick uses to tell the card kinds apart and
                // find the item.
                cardView.SetTag(Resource.Id.ItemTypeKey, typeof (DOMenuPosition).Name);
                cardView.SetTag(Resource.Id.ItemKey, position.Id);
                cardView.SetOnClickListener(this);

                viewHolder.FindViewById<TextView>(Resource.Id.titleText).Text = position.Title;
                viewHolder.FindViewById<TextView>(Resource.Id.coinsText).Text = position.FormattedPrice;

                var addedView = viewHolder.FindViewById(Resource.Id.addedLayout);
                var addedText = viewHolder.FindViewById<TextView>(Resource.Id.addedText);

                var count = position.GetFullCount();
                addedView.Visibility = count > 0 ? ViewStates.Visible : ViewStates.Gone;
                addedText.Text = count.ToString();
                // Shrinks the badge text as the count grows. A count of 1 to 9 gives 16sp, 10 to
                // 99 gives 12sp, and 100 or more gives 8sp; for example, 42 gives 12sp.
                addedText.SetTextSize(ComplexUnitType.Sp, count > 9 ? (count > 99 ? 8 : 12) : 16);

                var imageView = viewHolder.FindViewById<ImageView>(Resource.Id.cardImageView);
                if (imageView != null)
                    LoadImageAsynchronously(imageView, position.Id, viewHolder, position.Image.Image,
                        $"{position.Id} {position.Version} {1}", SectionRowWidth, CardImageHeight);
            }

            public override void ProceedWithSimpleCardElement(AdapterViewHolder viewHolder, IMainScreenElement element)
            {
                var item = element as DOGiftPosition;

                var cardView = viewHolder.FindViewById(Resource.Id.menuItemCard);
                cardView.SetTag(Resource.Id.ItemTypeKey, typeof(DOGiftPosition).Name);
                cardView.SetTag(Resource.Id.ItemKey, item.Id);
                cardView.SetOnClickListener(this);

                viewHolder.FindViewById<TextView>(Resource.Id.titleText).Text = item.Title;

                var priceText =viewHolder.FindViewById<TextView>(Resource.Id.coinsText);
                var iconText = viewHolder.FindViewById<TextView>(Resource.Id.iconText);

                // Reset price tag visibility to prevent wrongly price tag positioning
                viewHolder.FindViewById<TextView>(Resource.Id.secondPriceText).Visibility = ViewStates.Gone;
                // Recycled view holders keep the visibility from their previous item, so every
                // price view starts hidden and is shown again only if the checks below pass.
                priceText.Visibility = ViewStates.Gone;
                iconText.Visibility = ViewStates.Gone;

                var showCoinImage = item.NeedToShowCoin;
                var priceFormatString = item.FormattedPrice;

                // В зависимости от фичи прячем отображение цены подарка в меню
                if (!string.IsNullOrWhiteSpace(priceFormatString) &&
                    !LpBackend.Instance.IsFeatureActive("hide_points_everywhere") &&
                    item.LinkedPresent.PriceVisible)
                {
                    // The price shows only when all three hold: the formatted price is not blank,
                    // the hide_points_everywhere feature is off, and the linked present allows its
                    // price to be seen.
                    priceText.Visibility = ViewStates.Visible;
                    iconText.Visibility = ViewStates.Visible;
                    priceText.Text = priceFormatString;
                    // The icon text gets its one-letter glyph only when the item asks for the
                    // coin; otherwise it is emptied but stays visible.
                    iconText.Text = showCoinImage ? "A" : "";
                }

                var addedView = viewHolder.FindViewById(Resource.Id.addedLayout);
                var addedText = viewHolder.FindViewById<TextView>(Resource.Id.addedText);
                var count = item.GetFullCount();
                addedView.Visibility = count > 0 ? ViewStates.Visible : ViewStates.Gone;
                addedText.Text = count.ToString();
                addedText.SetTextSize(ComplexUnitType.Sp, count > 9 ? (count > 99 ? 8 : 12) : 16);

                // Gift cards never show the money text.
                viewHolder.FindViewById<TextView>(Resource.Id.moneyText).Visibility = ViewStates.Gone;

                var imageView = viewHolder.FindViewById<ImageView>(Resource.Id.cardImageView);
                if (imageView != null)
                    LoadImageAsynchronously(imageView, item.Id, viewHolder, item.Image.Image, $"{item.Id} {item.Version} {1}", SectionRowWidth, CardImageHeight);
            }


            public override void ProceedWithDigitalOrderingCategoryDescription(AdapterViewHolder viewHolder, IMainScreenElement dataItem)
            {
                // Header element showing the category's own description text.
                viewHolder.FindViewById<TextView>(Resource.Id.descriptionText).Text = (dataItem as DOCategory).Description;
            }

            public override void OnClick(View v)
            {
                // Only taps on cards are handled; taps on any other view are ignored.
                if (v.Id == Resource.Id.menuItemCard)
                {
                    var itemType = v.GetTag(Resource.Id.ItemTypeKey).ToString();

                    if (itemType == typeof(DOMenuPosition).Name)
                    {
                        // The id comes back from the tag as a string and is parsed; if no menu
                        // position has that id, the tap does nothing.
                        var position = LpBackend.Instance.DOEngine.MenuPositions.FirstOrDefault(mi =>
                            mi.Id == System.Convert.ToInt32(v.GetTag(Resource.Id.ItemKey).ToString()));

                        if (position != null)
                        {
                            LpBackend.Instance.Frontend.ShowDOMenuPositionScreen(position as DOMenuPosition);
                        }
                    }
                    else if (itemType == typeof(DOGiftPosition).Name)
                    {
                        var id = System.Convert.ToInt32(v.GetTag(Resource.Id.ItemKey).ToString());
                        // Gift ids go straight to the backend without a local lookup.
                        LpBackend.Instance.OnClickedDOGiftPosition(id);
                    }
                }
            }
            
        }
    }
}
