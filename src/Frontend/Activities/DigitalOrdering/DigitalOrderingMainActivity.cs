/*
 * Shows the digital-ordering categories as a two-column grid of cards above a cart bar. The
 * adapter builds its items from DOEngine.GetCategoriesViews and is reloaded on each start and on
 * category preview image updates. Each card stores its category id in a tag, and a tap passes that
 * id to LpBackend.OnClickedDOCategory. Each card shows a title, a badge for the presents category,
 * a count badge and an image loaded in the background.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.UserInterface;
using Frontend.Fragments;
using Frontend.Helpers;
using TorriDor;
using View = Android.Views.View;
using Android.Graphics;
using BackendLibrary.Utils.i18n;

namespace Frontend.Activities.DigitalOrdering
{
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    
    public class DigitalOrderingMainActivity : DigitalOrderingBaseActivity
    {
        
        //адаптер для главного меню
        private MainMenuAdapter _adapter;

        //***Методы класса
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            //применяем layout для экрана с карточками категорий
            SetContentView(Resource.Layout.main_category_screen);
            //устанавливаем рабочий заголовок
            SupportActionBar.Title = LpBackend.Instance.DOEngine.Title;
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // This screen never shows the points action.
            _showPointsAction = false;


            //добавляем адаптер
            var recyclerView = FindViewById<RecyclerView>(Resource.Id.recycler_view);
            // Stable ids are set before SetAdapter, because RecyclerView refuses the change once
            // the adapter has observers.
            _adapter = new MainMenuAdapter
            {
                HasStableIds = true
            };
            recyclerView.HasFixedSize = true;

            //добавляем макет для RecyclerView
            var layoutManager = new GridLayoutManager(this, 2);
            // Item spans in the two columns come from ApplicationCardsSpanSizeLookup, which reads
            // the same adapter.
            layoutManager.SetSpanSizeLookup(new ApplicationCardsSpanSizeLookup(_adapter));
            recyclerView.SetLayoutManager(layoutManager);
            recyclerView.AddItemDecoration(new ApplicationCardsItemDecorator(this));
            recyclerView.SetAdapter(_adapter);


            //добавляем корзину
            InitCartBar();
        }

        protected override void OnStart()
        {
            base.OnStart();
            // The category list and its count badges are read again each time the activity starts.
            _adapter.Update(-1);
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            var updateType = -1;
            if (bundle != null && bundle.ContainsKey("UPDATE_TYPE"))
            {
                updateType = bundle.GetInt("UPDATE_TYPE");
            }

            // Only UpdateDOCategoryPreviewImage reloads the categories; every other content update is ignored.
            if (updateType != Consts.UpdateDOCategoryPreviewImage)
                return;
            _adapter.Update(-1);
        }


        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            switch (id)
            {
                case Android.Resource.Id.Home:
                    // The Up arrow only finishes this activity.
                    Finish();
                    return true;
                default:
                    //возвращаем клик выше по иерархии
                    return base.OnOptionsItemSelected(item);
            }
        }

        //***Классы
        //Адаптер для главного меню
        private class MainMenuAdapter : ApplicationCardsAdapter
        {
            public MainMenuAdapter() : base(null)
            {
            }

            /// <summary>
            /// Items are rebuilt from the engine's current category views whenever the base adapter
            /// asks for them.
            /// </summary>
            protected override IList<UniversalRecyclerAdapter2<IMainScreenElement>.AdapterItem> GetAdapterItemList()
            {
                var mainScreenElements = LpBackend.Instance.DOEngine.GetCategoriesViews();
                return ConvertToAdapterItems(mainScreenElements);
            }

            public override ApplicationScreenType GetScreenType()
            {
                return ApplicationScreenType.DOMenuScreen;
            }

            public override void ProceedWithDigitalOrderingCategoryElement(AdapterViewHolder viewHolder, IMainScreenElement dataItem)
            {
                var cardTapArea = viewHolder.FindViewById<View>(Resource.Id.card_tap_area);

                DOCategory digitalOrderingCategory = dataItem as DOCategory;
                PopulateCategoryCard(viewHolder, digitalOrderingCategory, SectionRowWidth, CardImageHeight);

                // The category id is stored in the tap area's tag for OnClick to read back, and
                // the adapter itself is the click listener.
                cardTapArea.SetTag(Resource.Id.position_index, digitalOrderingCategory.Id);
                cardTapArea.SetOnClickListener(this);
            }

            public override void OnClick(View v)
            {
                if (v.Id == Resource.Id.card_tap_area)
                {
                    // The tag comes back as an object, so it is turned into a string and then
                    // parsed as an int.
                    var id = Convert.ToInt32(v.GetTag(Resource.Id.position_index).ToString());
                    LpBackend.Instance.OnClickedDOCategory(id);
                }
            }

            protected void PopulateCategoryCard(AdapterViewHolder cardViewHolder, DOCategory category, int desiredCardWidth, int desiredCardHeight)
            {
                //Заполняем containter данными: заголовок элемента
                TextView titleTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.tv_title);
                titleTextView.Text = category.Title;

                //значок категории подарков
                TextView presentsCategoryTextView = cardViewHolder.FindViewById<TextView>(Resource.Id.tv_mayor_badge);
                Typeface tf = FontsLoader.LoadTypeface(presentsCategoryTextView.Context, "icon_fonts.ttf");
                presentsCategoryTextView.SetTypeface(tf, TypefaceStyle.Normal);
                // Only the category whose id equals PresentsCategoryId shows this badge, drawn in
                // the icon font loaded above.
                presentsCategoryTextView.Visibility = category.Id == LpBackend.Instance.DOEngine.PresentsCategoryId ? ViewStates.Visible : ViewStates.Gone;
                presentsCategoryTextView.Text = "@";

                //Значек с кол-вом товаров в корзине

                View emptyBinView = cardViewHolder.FindViewById<View>(Resource.Id.emptyBin);
                TextView categCountTv = cardViewHolder.FindViewById<TextView>(Resource.Id.categCount);

                int count = category.GetFullCount();

                // The badge container is shown only when GetFullCount is above zero.
                if (count > 0)
                {
                    emptyBinView.Visibility = ViewStates.Visible;
                }
                else
                {
                    emptyBinView.Visibility = ViewStates.Gone;
                }
                categCountTv.Text = count.ToString();

                // Larger numbers get smaller text: up to 9 uses 16 dip, 10 to 99 uses 12 dip, and
                // 100 or more uses 8 dip. So 5 shows at 16, 42 at 12 and 150 at 8.
                var size = count > 9 ? count > 99 ? 8 : 12 : 16;
                categCountTv.SetTextSize(Android.Util.ComplexUnitType.Dip, size);


                //Заполняем containter данными: картинка
                ImageView image = cardViewHolder.FindViewById<ImageView>(Resource.Id.item_image);
                // Cards without an image view skip loading. Otherwise the image is fetched in the
                // background at the card's size, with a key built from the category id and
                // version, so a new version gives a new key.
                if (image != null)
                {
                    //загружаем асинхронно с сервера
                    this.LoadImageAsynchronously(image, category.Id, cardViewHolder, category.Image.Image, $"{category.Id} {category.Version} 1", desiredCardWidth, desiredCardHeight);
                }
            }
        }
    }
}
