/*
 * Shows one menu position for ordering and builds its cart entry. OnCreate finds the position from
 * the intent extra, wraps it in a DOCartPosition and builds a header and an option container for
 * each modifier group. Every count change and every checkbox or radio change writes into that
 * shared _cartItem and then refreshes the total in the bottom panel. The add button hands
 * _cartItem to the engine. When the engine returns a group that blocks the add, that group's
 * header is found among the container's children, scrolled to and flashed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Widget;
using BackendLibrary;
using BackendLibrary.Backend.EngineFolder;
using Frontend.Customviews;
using Frontend.Fragments;
using Frontend.Helpers;
using TorriDor;
using Utils;
using Java.Lang;
using BackendLibrary.UserInterface;
using BackendLibrary.Utils.i18n;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Button = Android.Widget.Button;
using Enum = Java.Lang.Enum;
using String = System.String;
using CheckBox = Android.Widget.CheckBox;


namespace Frontend.Activities.DigitalOrdering
{
    [Activity(Theme = "@style/SyveTorTheme", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, LaunchMode = Android.Content.PM.LaunchMode.SingleTop)]
    public class DigitalOrderingItemActivity : BaseActivity
    {
        private Dictionary<int, List<DOModifier>> _modifiersResult;
        /// <summary>
        /// Menu position whose id arrived in the ItemId extra; its group modifiers drive the whole
        /// layout.
        /// </summary>
        private DOPosition _menuPosition;
        /// <summary>
        /// Cart entry edited by the count buttons and modifier rows; it reaches the engine only
        /// when the add button is pressed.
        /// </summary>
        private DOCartPosition _cartItem;

        /// <summary>
        /// Price text of the bottom panel, rewritten from _cartItem's total after each count or
        /// modifier change.
        /// </summary>
        private TextView _priceLabel;

        private ScrollView _scrollView;

        private BottomControlPanel _bottomControlPanel;
        /// <summary>
        /// Intent extra key for the menu position id.
        /// </summary>
        public const string ItemId = "ItemId";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.add_cart_item);

            SupportActionBar.Title = "";
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            Drawable Icon =  ContextCompat.GetDrawable(this, Resource.Drawable.ic_arrow_back);
            Icon.SetColorFilter(new Color(ContextCompat.GetColor(this, Resource.Color.lp_light_text)), PorterDuff.Mode.SrcIn);
            SupportActionBar.SetHomeAsUpIndicator(Icon);

            // A missing extra reads as -1; the rest of OnCreate reads _menuPosition's fields, so
            // the id must match a loaded position.
            _menuPosition = LpBackend.Instance.DOEngine.MenuPositions.FirstOrDefault(p => p.Id == Intent.GetIntExtra(ItemId, -1));
            _cartItem = new DOCartPosition(_menuPosition);

            // Points are shown only for gift positions, and then only while the
            // hide_points_everywhere feature is off.
            if (_menuPosition is DOGiftPosition && !LpBackend.Instance.IsFeatureActive("hide_points_everywhere"))
            {
                _showPointsAction = true;
            }

            _bottomControlPanel = FindViewById<BottomControlPanel>(Resource.Id.bottom_panel);
            _scrollView = FindViewById<ScrollView>(Resource.Id.scroll_view);

            TextView itemName = FindViewById<TextView>(Resource.Id.name);
            itemName.Text = _menuPosition.Title;

            DescriptionContainerLayout itemDescription = FindViewById<DescriptionContainerLayout>(Resource.Id.do_description);
            itemDescription.ShouldRespondOnTouch = true;
            if (string.IsNullOrEmpty(_menuPosition.Description))
            {
                itemDescription.Visibility = ViewStates.Gone;
            }
            else
            {
                itemDescription.Visibility = ViewStates.Visible;
                itemDescription.SetText(_menuPosition.Description);
            }

            ImageView itemImage = FindViewById<ImageView>(Resource.Id.item_image);
            // The image spans the screen width at a 3:2 ratio, so a 1080 px wide screen gives a
            // 720 px tall image.
            int screenWidth = LpBackend.Instance.PlatformConfiguration.GetScreenWidthPx();
            itemImage.LayoutParameters.Width = screenWidth;
            itemImage.LayoutParameters.Height = (screenWidth * 2) / 3;
            LoadLPImage(itemImage, _menuPosition.Image, Helpers.Consts.ImageTypesToLoad.ImageView);

            // These views start hidden; SetUpNavigationButton, called below, sets the final
            // visibility of price_show and points_show from its price and coin arguments.
            FindViewById<TextView>(Resource.Id.price_show).Visibility = ViewStates.Gone;
            FindViewById<TextView>(Resource.Id.tv_currency).Visibility = ViewStates.Gone;
            _priceLabel = _bottomControlPanel.PriceText;
            FindViewById<TextView>(Resource.Id.points_show).Visibility = ViewStates.Gone;
            
            // Runs before the add button is set up, so defaults selected here are already in
            // _cartItem when its total price string is passed below.
            _initModifers();

            TextView count = _bottomControlPanel.CardOrder;
            count.Text = _cartItem.Count.ToString();
            _bottomControlPanel.DecreaseButton.Click += (sender, args) =>
            {
                // Decreasing is refused at 1, so this button never takes the count below one: 2
                // goes to 1, and 1 stays 1.
                if (_cartItem.Count >= 2)
                {
                    _cartItem.Count = --_cartItem.Count;
                    count.Text = _cartItem.Count.ToString();
                    _priceLabel.Text = _cartItem.GetTotalPriceString();
                }
            };
            _bottomControlPanel.IncreaseButton.Click += (sender, args) =>
            {
                // Increasing stops at MaxCountToUse; with a limit of 3 the count goes 1, 2, 3 and
                // further taps are ignored.
                if (_cartItem.Count < _menuPosition.MaxCountToUse) {
                    _cartItem.Count = ++_cartItem.Count;
                    count.Text = _cartItem.Count.ToString();
                    _priceLabel.Text = _cartItem.GetTotalPriceString();
                }
            };

            SetUpNavigationButton(I18N.ADD_TO_CART, (sender, args) =>
            {
                DOGroupModifier doGroupModifier;
                // AddCartItem returns whether the entry was accepted and gives a group through the
                // out parameter; _showToDOModifer ignores a null group.
                var added = LpBackend.Instance.DOEngine.AddCartItem(_cartItem, out doGroupModifier);
                _showToDOModifer(doGroupModifier);
                if (added)
                {
                    // The screen closes only after a successful add, so a refused entry leaves the
                    // user on the highlighted group.
                    OnBackPressed();
                }
            }, _cartItem.GetTotalPriceString(), _menuPosition.NeedToShowCoin);

            ImageView itemImage2 = FindViewById<ImageView>(Resource.Id.item_image);
            _scrollView.ViewTreeObserver.ScrollChanged += (sender, args) =>
            {
                var scrollViewScrollY = _scrollView.ScrollY;
                // Shifting the image by half the scroll distance makes it move at half speed:
                // scrolling 200 px moves it 100 px.
                itemImage2.TranslationY = scrollViewScrollY * 0.5f;
            };
        }

        protected override void OnContentUpdated(Bundle bundle = null)
        {
            ImageView itemImage = FindViewById<ImageView>(Resource.Id.item_image);
            // Reloads the image only for a preview image update naming this position's id, and
            // only once the image reports as loaded.
            if (bundle != null && bundle.GetInt("UPDATE_TYPE") == Consts.UpdateDOPositionPreviewImage && bundle.GetInt("CARD_ID") == _menuPosition.Id && _menuPosition.Image.IsLoaded())
            {
                LoadLPImage(itemImage, _menuPosition.Image, Helpers.Consts.ImageTypesToLoad.ImageView);
            }
        }

        /// <summary>
        /// The panel is hidden only when both text and handler are null. The price tag appears only
        /// for a non-null price, and the points tag only when the flag is set. The handler is
        /// attached with +=, so each call adds another one.
        /// </summary>
        private void SetUpNavigationButton(string actionButtonText, EventHandler buttonAction, string price = null, bool needToShowPoints = false)
        {
            if (actionButtonText == null && buttonAction == null)
            {
                FindViewById(Resource.Id.bottom_panel).Visibility = ViewStates.Gone;
            }
            else
            {
                FindViewById(Resource.Id.bottom_panel).Visibility = ViewStates.Visible;
            }

            TextView actionButtonTextView = FindViewById<TextView>(Resource.Id.action_text);
            actionButtonTextView.Text = actionButtonText;

            TextView priceTag = FindViewById<TextView>(Resource.Id.price_show);
            priceTag.Visibility = price == null ? ViewStates.Gone : ViewStates.Visible;
            priceTag.Text = price ?? "";

            TextView pointsTag = FindViewById<TextView>(Resource.Id.points_show);
            pointsTag.Visibility = needToShowPoints ? ViewStates.Visible : ViewStates.Gone;
            pointsTag.Text = "A";

            if (price == null && !needToShowPoints)
            {
                // With no price or points beside it, the action text is centered.
                actionButtonTextView.Gravity = GravityFlags.Center;
            }

            FindViewById(Resource.Id.action_button).Click += buttonAction;
        }



        /// <summary>
        /// The group's index in _menuPosition.GroupModifiers is matched to the n-th child whose id
        /// is do_modifier_header. This works because _initModifers adds one header per group, in
        /// list order. A null group, or one not in this position's list (index -1), is ignored.
        /// </summary>
        private void _showToDOModifer(DOGroupModifier doGroupModifier)
        {
            if (doGroupModifier != null)
            {
                var index = _menuPosition.GroupModifiers.IndexOf(doGroupModifier);

                if (index > -1)
                {
                    var itemsContainer = FindViewById<LinearLayout>(Resource.Id.items);
                    var headerIndex = -1;
                    View headerView = null;

                    for (var i = 0; i < itemsContainer.ChildCount; i++)
                    {
                        headerView = itemsContainer.GetChildAt(i);
                        if (headerView.Id == Resource.Id.do_modifier_header)
                        {
                            // headerIndex counts headers from 0 and skips option containers and
                            // separator lines, so for index 2 the loop stops on the third header.
                            headerIndex++;
                            if (headerIndex == index)
                            {
                                break;
                            }
                        }
                    }

                    _scrollToAndFlashView(headerView);
                }
            }
        }

        private void _SmoothScrollToView(View view)
        {
            // The offset from GetDistToScrollView is scrolled relative to the current position,
            // not to an absolute one.
            var padding = Extension.GetDistToScrollView(_scrollView, view);
            _scrollView.SmoothScrollBy(0, padding);
        }

        private void _scrollToAndFlashView(View doHeaderView)
        {
            if (doHeaderView != null)
            {
                _SmoothScrollToView(doHeaderView);

                var flashColor = new Color(ContextCompat.GetColor(this, Resource.Color.lp_modifier_group_background_selected));
                // The alpha comes from an integer resource cast to byte, so the resource is
                // expected to be within 0 to 255.
                flashColor.A = (byte) this.Resources.GetInteger(Resource.Integer.flash_view_color_alpha);
                var doHeaderBackground = ContextCompat.GetColor(this, Android.Resource.Color.Transparent);

                doHeaderView.Parent.RequestChildFocus(doHeaderView, doHeaderView);
                // Animates the background from transparent to the flash color; ArgbEvaluator
                // blends each channel separately instead of treating the packed ARGB int as one
                // number.
                var doHeaderBackgroundColorAnimation = ObjectAnimator.OfInt(doHeaderView, "backgroundColor", doHeaderBackground, flashColor.ToArgb());
                doHeaderBackgroundColorAnimation.SetDuration(300).SetEvaluator(new ArgbEvaluator());
                // Reverse mode with one repeat plays forward and then back, 300 ms each, so the
                // header flashes once over 600 ms and ends transparent.
                doHeaderBackgroundColorAnimation.RepeatMode = ValueAnimatorRepeatMode.Reverse;
                doHeaderBackgroundColorAnimation.RepeatCount = 1;
                doHeaderBackgroundColorAnimation.Start();
            }

        }


        /// <summary>
        /// The container is cleared first so a repeated call does not duplicate rows. Each group
        /// adds, in order, a header and an options container holding an optional free-options note
        /// and one row per modifier. A separator line follows every group except the last.
        /// </summary>
        private void _initModifers()
        {
            var itemsContainer = FindViewById<LinearLayout>(Resource.Id.items);
            itemsContainer.RemoveAllViews();
            var groupModifiers = _menuPosition.GroupModifiers;

            foreach (var doGroupModifier in groupModifiers)
            {
                // Header
                var doModifierHeader = _InitModifierHeader(doGroupModifier, itemsContainer);
                itemsContainer.AddView(doModifierHeader);

                // GroupModifier
                var groupModifierRoot = _InitGroupModifiersRoot(doGroupModifier);

                // For collapsible groups the container is cast to CollapsableView, linked to its
                // header so the header can expand and collapse it, and connected to the scroll
                // view.
                if (doGroupModifier.CollapsibleType(_menuPosition) != DOGroupModifierSetting.Collapsible.False)
                {
                    var collapsableView = groupModifierRoot as CollapsableView;
                    doModifierHeader.GroupModifier = collapsableView;
                    doModifierHeader.Expand(false, false);
                    doModifierHeader.GroupModifier.DoCollapsable.ConnectScrollView(_scrollView);
                    // Required groups keep this wiring but show no arrow, as do non-collapsible
                    // groups below.
                    if (doGroupModifier.Required)
                    {
                        doModifierHeader.Arrow.Visibility = ViewStates.Gone;
                    }
                }
                else
                {
                    doModifierHeader.Arrow.Visibility = ViewStates.Gone;
                }

                _AddDescriptionAboutFree(doGroupModifier, groupModifierRoot);

                // Modifiers
                foreach (var doModifier in doGroupModifier.Modifiers)
                {
                    var item = _InitModifier(doModifier, doGroupModifier, groupModifierRoot, doModifierHeader);
                    groupModifierRoot.AddView(item);
                }

                itemsContainer.AddView(groupModifierRoot);

                // Comparing with the last list element leaves out the separator after the final
                // group.
                if (doGroupModifier != groupModifiers[groupModifiers.Count - 1])
                {
                    _AddHorizontalLine(itemsContainer);
                }
            }
        }
        
        /// <summary>
        /// Default modifiers are checked and put into the cart before the CheckedChange handler is
        /// attached, so setting Checked here triggers no handler.
        /// </summary>
        private View _InitModifier(DOModifier doModifier, DOGroupModifier doGroupModifier, ViewGroup root, DoModifierHeader doModifierHeader)
        {
            var isSelectOne = doGroupModifier.SelectionType == DOGroupModifier.SelectionTypes.SelectOne;
            // Select-one groups get a radio-button row and the others a checkbox row; root
            // supplies layout parameters without attaching the row.
            var modifierView = LayoutInflater.From(this).Inflate(isSelectOne ? Resource.Layout._do_modifier_item_radio : Resource.Layout._do_modifier_item_check, root, false);
            var select = modifierView.FindViewById(Resource.Id.select) as CompoundButton;

            select.Checked = doGroupModifier.DefaultModifiers.Contains(doModifier);

            modifierView.Click += (sender, e) =>
            {
                // A tap anywhere on the row is forwarded to the button, which then raises
                // CheckedChange.
                select.PerformClick();
            };

            if (select.Checked)
            {
                _cartItem.SelectModifier(doGroupModifier, doModifier);
            }

            select.CheckedChange += (sender, args) =>
            {
                
                if (args.IsChecked)
                {
                    // In select-one groups, SelectModifierRadio puts this modifier into the cart.
                    // Unchecking a radio option makes no cart call, so the cart changes only
                    // through the newly checked option.
                    if (isSelectOne)
                    {
                        _cartItem.SelectModifierRadio(doGroupModifier, doModifier);
                    }
                    else if (!_cartItem.SelectModifier(doGroupModifier, doModifier))
                    {
                        // A false result from SelectModifier means the cart refused the option, so
                        // the device vibrates for 100 ms and the box is unchecked again.
                        var vibrator = (Vibrator) GetSystemService(Context.VibratorService);
                        vibrator.Vibrate(100);
                        select.Checked = false;
                    }
                }
                else
                {
                    // If DeselectModifier refuses, the box is rechecked with the same 100 ms
                    // vibration.
                    if (!isSelectOne && !_cartItem.DeselectModifier(doGroupModifier, doModifier))
                    {
                        var vibrator = (Vibrator) GetSystemService(Context.VibratorService);
                        vibrator.Vibrate(100);
                        select.Checked = true;
                    }
                }
                // After any change, the header's subtitle, the header's selected count and the
                // total price are read back from the cart.
                doModifierHeader.HeaderDescription.Text = _cartItem.ModifiersTextWithComma(doGroupModifier.Id);
                doModifierHeader.SetCountModifiers(_cartItem.GetModifiersCountInModifiersGroup(doGroupModifier.Id));
                _priceLabel.Text = _cartItem.GetTotalPriceString();
            };

            TextView modifierName = modifierView.FindViewById<TextView>(Resource.Id.modifier_name);
            modifierName.Text = doModifier.Title;

            TextView modifierPrice = modifierView.FindViewById<TextView>(Resource.Id.item_price);
            modifierPrice.Text = doModifier.FormattedPrice;
            

            return modifierView;
        }

        /// <summary>
        /// Called before the modifier rows are added, so the note sits above them; a null or empty
        /// string adds nothing.
        /// </summary>
        private void _AddDescriptionAboutFree(DOGroupModifier doGroupModifier, ViewGroup groupModifierRoot)
        {
            var descriptionAboutFree = doGroupModifier.GetFreeOptionsString(_menuPosition);
            if (!string.IsNullOrEmpty(descriptionAboutFree))
            {
                var desctiptionAboutFree =
                    (TextView) LayoutInflater.From(this)
                        .Inflate(Resource.Layout._do_description_free_string, groupModifierRoot, false);
                desctiptionAboutFree.Text = descriptionAboutFree;
                groupModifierRoot.AddView(desctiptionAboutFree);
            }
        }


        /// <summary>
        /// modifiersContainer only supplies layout parameters, and the caller adds the header. The
        /// subtitle and count start from the group's defaults, which match what _InitModifier puts
        /// into the cart. The header keeps its subtitle, arrow and count views for later updates.
        /// </summary>
        private DoModifierHeader _InitModifierHeader(DOGroupModifier doGroupModifier, ViewGroup modifiersContainer)
        {
            DoModifierHeader doModifierHeader =
                (DoModifierHeader)LayoutInflater.From(this)
                    .Inflate(Resource.Layout._do_modifier_header, modifiersContainer, false);
            doModifierHeader.FindViewById<TextView>(Resource.Id.do_group_modifier_title).Text = doGroupModifier.Title;

            TextView required = doModifierHeader.FindViewById<TextView>(Resource.Id.do_group_required);
            required.Visibility = doGroupModifier.Required ? ViewStates.Visible : ViewStates.Gone;
            required.Text = I18N.DO_REQUIRED;
            doModifierHeader.SelectionType = doGroupModifier.SelectionType;

            TextView description = doModifierHeader.FindViewById<TextView>(Resource.Id.do_group_modifier_subtitle);
            description.Text = doGroupModifier.DefaultModifiersText;
            doModifierHeader.HeaderDescription = description;

            View arrow = doModifierHeader.FindViewById(Resource.Id.do_group_modifier_arrow);
            doModifierHeader.Arrow = arrow;

            doModifierHeader.CountInModifiersGroup = doModifierHeader.FindViewById<TextView>(Resource.Id.do_modifier_header_count);
            doModifierHeader.SetCountModifiers(doGroupModifier.DefaultModifiers.Count);

            return doModifierHeader;
        }

        /// <summary>
        /// A select-one group gets a radio container and any other group a check container. Both
        /// are vertical, full width, wrap their height and are padded horizontally by
        /// add_item_left_padding.
        /// </summary>
        private LinearLayout _InitGroupModifiersRoot(DOGroupModifier doGroupModifier)
        {
            LinearLayout modifiersContainer;
            if (doGroupModifier.SelectionType == DOGroupModifier.SelectionTypes.SelectOne)
            {
                modifiersContainer = new DoGroupRadioModifier(this);
            }
            else
            {
                modifiersContainer = new DoGroupCheckModifier(this);
            }
            var padding = Resources.GetDimensionPixelSize(Resource.Dimension.add_item_left_padding);
            modifiersContainer.SetPadding(padding, 0, padding, 0);
            modifiersContainer.Id = Resource.Id.do_group_modifier;
            modifiersContainer.Orientation = global::Android.Widget.Orientation.Vertical;
            modifiersContainer.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            return modifiersContainer;
        }

        private void _AddHorizontalLine(LinearLayout modifiersContainer)
        {
            // attachToRoot set to true appends the inflated line directly to the container.
            LayoutInflater.From(this).Inflate(Resource.Layout._view_horizotal_line, modifiersContainer, true);
        }
    }
}
