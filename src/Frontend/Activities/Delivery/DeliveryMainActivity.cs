/*
 * Serves two modes of one delivery menu screen, chosen by the category id in the intent. Without a
 * valid category it lists the menu's sorted categories as buttons, each with the number of items
 * ordered from it. With one it lists that category's menu items with their price, tag, picture and
 * cart counter. Clicks only report the chosen id to LpBackend. The list is rebuilt from the model
 * on every start, so counts stay current after a visit to the cart or an item.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.ModelFolder;
using Frontend.Helpers;

namespace Frontend.Activities.Delivery
{
    /// <summary>
    /// The delivery menu: its categories, or with a category id in the intent that category's
    /// dishes with their price, picture and count in the cart.
    /// </summary>
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class DeliveryMainActivity : DeliveryBaseActivity
    {
        /// <summary>
        /// Null means the screen shows the category list; set, it shows this category's items.
        /// GetCurrentScreenType reports a different screen type for each case.
        /// </summary>
        private MenuCategory _category;
        private ViewGroup _listContainer;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_delivery_main);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            var menu = LpBackend.Instance.Menu;
            int categoryId = Intent.GetIntExtra(Consts.DeliveryCategoryId, -1);
            // A negative id, a missing menu or an unknown id all fall back to the category list.
            _category = categoryId < 0 || menu == null ? null : menu.Categories.FirstOrDefault(category => category.Id == categoryId);

            // The title is taken from the category, else the menu header, else left empty when
            // there is no menu.
            SupportActionBar.Title = _category != null ? _category.HeaderText : menu == null ? "" : menu.Header;
            var description = FindViewById<TextView>(Resource.Id.category_description);
            description.Text = _category == null ? "" : _category.Description;
            description.Visibility = string.IsNullOrEmpty(description.Text) ? ViewStates.Gone : ViewStates.Visible;

            _listContainer = FindViewById<ViewGroup>(Resource.Id.list_container);
            InitCartPanel();
        }

        protected override void OnStart()
        {
            base.OnStart();
            ShowList();
        }

        public override ApplicationScreenType GetCurrentScreenType()
        {
            return _category == null ? ApplicationScreenType.DeliveryOrMenuScreen : ApplicationScreenType.DeliveryCategoryScreen;
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            base.OnContentUpdated(bundle);
            // Only item preview images arrive as updates here, and they matter only while items
            // are listed.
            if (bundle != null && bundle.GetInt(Consts.UpdateType, -1) == Consts.UpdateItemPreviewImage && _category != null)
            {
                ShowList();
            }
        }

        private void ShowList()
        {
            // The list is cleared first, because both modes append all their views again.
            _listContainer.RemoveAllViews();
            if (_category == null)
            {
                var menu = LpBackend.Instance.Menu;
                // A null menu gives an empty category list instead of an error.
                foreach (var category in menu == null ? Enumerable.Empty<MenuCategory>() : menu.SortedCategories)
                {
                    int count = category.GetOrderCount();
                    // The count is added only when positive, so a category with 3 ordered items
                    // reads "Pizza (3)" and one with none shows just its header.
                    var categoryButton = new Button(this) { Text = count > 0 ? category.HeaderText + " (" + count + ")" : category.HeaderText };
                    var categoryId = category.Id;
                    categoryButton.Click += (sender, args) => LpBackend.Instance.OnClickedCategoryOnDeliveryMenuScreen(categoryId);
                    _listContainer.AddView(categoryButton);
                }
                return;
            }

            // OfType keeps only MenuCard entries of the category; any other card is left out of
            // the list.
            foreach (var card in _category.Cards.OfType<MenuCard>())
            {
                var row = LayoutInflater.Inflate(Resource.Layout.application_menu_card, _listContainer, false);
                row.FindViewById<TextView>(Resource.Id.previewText).Text = card.PreviewText;

                bool priceInPoints;
                // Prices hidden by the card are shown as no text, and the unit, reason and badge
                // parts of the shared row layout are hidden.
                var price = card.PriceVisible ? card.GetPriceTextToShow(out priceInPoints) : null;
                row.FindViewById<TextView>(Resource.Id.tvPrice).Text = price;
                row.FindViewById<TextView>(Resource.Id.tvPriceUnit).Visibility = ViewStates.Gone;
                row.FindViewById<TextView>(Resource.Id.unableUseReason).Visibility = ViewStates.Gone;
                row.FindViewById<View>(Resource.Id.bageBox).Visibility = ViewStates.Gone;

                var tag = row.FindViewById<TextView>(Resource.Id.menuItemTagOnImageText);
                tag.Text = card.Tag;
                tag.Visibility = string.IsNullOrEmpty(card.Tag) ? ViewStates.Gone : ViewStates.Visible;

                // The counter badge appears only for items already in the cart.
                row.FindViewById<View>(Resource.Id.canvas).Visibility = card.OrderCount > 0 ? ViewStates.Visible : ViewStates.Gone;
                row.FindViewById<TextView>(Resource.Id.counterText).Text = card.OrderCount.ToString();

                LoadLPImage(row.FindViewById<ImageView>(Resource.Id.previewImage), card.PreviewImage, Consts.ImageTypesToLoad.ImageView);

                var cardId = card.Id;
                row.FindViewById<View>(Resource.Id.cardView).Click += (sender, args) => LpBackend.Instance.OnClickedMenuItemOnDeliveryCategoryScreen(cardId);
                _listContainer.AddView(row);
            }
        }
    }
}
