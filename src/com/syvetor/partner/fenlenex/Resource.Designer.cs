#pragma warning disable 1591

namespace com.syvetor.partner.fenlenex {
	
	
	/// <summary>
	///  Class containing all values for resources
	/// </summary>
	public partial class Resource {
		
		public partial class Boolean {
			
			// aapt resource value: 0x7f0c0003
			public const int abc_action_bar_embed_tabs = 2131492867;
			
			// aapt resource value: 0x7f0c0001
			public const int abc_action_bar_embed_tabs_pre_jb = 2131492865;
			
			// aapt resource value: 0x7f0c0004
			public const int abc_action_bar_expanded_action_views_exclusive = 2131492868;
			
			// aapt resource value: 0x7f0c0000
			public const int abc_allow_stacked_button_bar = 2131492864;
			
			// aapt resource value: 0x7f0c0005
			public const int abc_config_actionMenuItemAllCaps = 2131492869;
			
			// aapt resource value: 0x7f0c0002
			public const int abc_config_allowActionMenuItemTextWithIcon = 2131492866;
			
			// aapt resource value: 0x7f0c0006
			public const int abc_config_closeDialogWhenTouchOutside = 2131492870;
			
			// aapt resource value: 0x7f0c0007
			public const int abc_config_showMenuShortcutsWhenKeyboardPresent = 2131492871;
			
			// aapt resource value: 0x7f0c0008
			public const int ga_reportUncaughtExceptions = 2131492872;
			
			static Boolean() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Boolean() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f0600b6
			public const int AccentCardColor = 2131099830;
			
			// aapt resource value: 0x7f0600a3
			public const int AccentCardTextColor = 2131099811;
			
			// aapt resource value: 0x7f06009c
			public const int AccentColor = 2131099804;
			
			// aapt resource value: 0x7f060094
			public const int AccentGradientDownColor = 2131099796;
			
			// aapt resource value: 0x7f0600aa
			public const int AccentGradientUpColor = 2131099818;
			
			// aapt resource value: 0x7f06009d
			public const int AccentPressedColor = 2131099805;
			
			// aapt resource value: 0x7f0600b5
			public const int AccentTextColor = 2131099829;
			
			// aapt resource value: 0x7f0600ba
			public const int BackgroundColor = 2131099834;
			
			// aapt resource value: 0x7f0600a8
			public const int BackgroundTextColor = 2131099816;
			
			// aapt resource value: 0x7f060080
			public const int BaseDefaultTextColor = 2131099776;
			
			// aapt resource value: 0x7f060083
			public const int BaseDividerTextColor = 2131099779;
			
			// aapt resource value: 0x7f060082
			public const int BaseHintTextColor = 2131099778;
			
			// aapt resource value: 0x7f060081
			public const int BaseSecondaryTextColor = 2131099777;
			
			// aapt resource value: 0x7f0600a0
			public const int CardColor = 2131099808;
			
			// aapt resource value: 0x7f060098
			public const int CardTextColor = 2131099800;
			
			// aapt resource value: 0x7f0600a7
			public const int CoinColor = 2131099815;
			
			// aapt resource value: 0x7f060093
			public const int DefaultTextColor = 2131099795;
			
			// aapt resource value: 0x7f0600ad
			public const int DividerTextColor = 2131099821;
			
			// aapt resource value: 0x7f060086
			public const int ErrorHighLightColor = 2131099782;
			
			// aapt resource value: 0x7f060085
			public const int ExtraWhiteTextColor = 2131099781;
			
			// aapt resource value: 0x7f0600a5
			public const int HintTextColor = 2131099813;
			
			// aapt resource value: 0x7f06009a
			public const int InfoLabelColor = 2131099802;
			
			// aapt resource value: 0x7f060099
			public const int InfoLabelTextColor = 2131099801;
			
			// aapt resource value: 0x7f060091
			public const int IphoneNavigationBarActionsColor = 2131099793;
			
			// aapt resource value: 0x7f0600b9
			public const int MainScreenAllButtonColor = 2131099833;
			
			// aapt resource value: 0x7f0600a2
			public const int MainScreenAllButtonGradientDownColor = 2131099810;
			
			// aapt resource value: 0x7f0600af
			public const int MainScreenAllButtonGradientUpColor = 2131099823;
			
			// aapt resource value: 0x7f0600a4
			public const int MainScreenAllButtonPressedColor = 2131099812;
			
			// aapt resource value: 0x7f0600ac
			public const int MainScreenAllButtonTextColor = 2131099820;
			
			// aapt resource value: 0x7f0600b2
			public const int MainScreenDelimitersColor = 2131099826;
			
			// aapt resource value: 0x7f0600a9
			public const int MainScreenSecondaryDelimitersColor = 2131099817;
			
			// aapt resource value: 0x7f0600ab
			public const int MainScreenSecondaryDelimitersTextColor = 2131099819;
			
			// aapt resource value: 0x7f06009e
			public const int MessageboxAccentTextColor = 2131099806;
			
			// aapt resource value: 0x7f0600a1
			public const int MessageboxAccentTextDisabledColor = 2131099809;
			
			// aapt resource value: 0x7f060097
			public const int MessageboxAccentTextPressedColor = 2131099799;
			
			// aapt resource value: 0x7f06009b
			public const int NavigationDrawerAccentColor = 2131099803;
			
			// aapt resource value: 0x7f0600a6
			public const int NavigationDrawerColor = 2131099814;
			
			// aapt resource value: 0x7f0600b7
			public const int NavigationDrawerCopyrightTextColor = 2131099831;
			
			// aapt resource value: 0x7f0600b0
			public const int NavigationDrawerTextColor = 2131099824;
			
			// aapt resource value: 0x7f0600ae
			public const int PriceLabelColor = 2131099822;
			
			// aapt resource value: 0x7f0600b4
			public const int PriceLabelTextColor = 2131099828;
			
			// aapt resource value: 0x7f0600b3
			public const int PrimaryColor = 2131099827;
			
			// aapt resource value: 0x7f06009f
			public const int PrimaryGradientDownColor = 2131099807;
			
			// aapt resource value: 0x7f0600b1
			public const int PrimaryGradientUpColor = 2131099825;
			
			// aapt resource value: 0x7f060096
			public const int PrimaryPressedColor = 2131099798;
			
			// aapt resource value: 0x7f060095
			public const int PrimaryTextColor = 2131099797;
			
			// aapt resource value: 0x7f0600b8
			public const int SecondaryBackgroundColor = 2131099832;
			
			// aapt resource value: 0x7f060092
			public const int SecondaryTextColor = 2131099794;
			
			// aapt resource value: 0x7f060084
			public const int WhiteOnDarkTextColor = 2131099780;
			
			// aapt resource value: 0x7f0600bb
			public const int abc_background_cache_hint_selector_material_dark = 2131099835;
			
			// aapt resource value: 0x7f0600bc
			public const int abc_background_cache_hint_selector_material_light = 2131099836;
			
			// aapt resource value: 0x7f0600bd
			public const int abc_color_highlight_material = 2131099837;
			
			// aapt resource value: 0x7f060021
			public const int abc_input_method_navigation_guard = 2131099681;
			
			// aapt resource value: 0x7f0600be
			public const int abc_primary_text_disable_only_material_dark = 2131099838;
			
			// aapt resource value: 0x7f0600bf
			public const int abc_primary_text_disable_only_material_light = 2131099839;
			
			// aapt resource value: 0x7f0600c0
			public const int abc_primary_text_material_dark = 2131099840;
			
			// aapt resource value: 0x7f0600c1
			public const int abc_primary_text_material_light = 2131099841;
			
			// aapt resource value: 0x7f0600c2
			public const int abc_search_url_text = 2131099842;
			
			// aapt resource value: 0x7f060022
			public const int abc_search_url_text_normal = 2131099682;
			
			// aapt resource value: 0x7f060023
			public const int abc_search_url_text_pressed = 2131099683;
			
			// aapt resource value: 0x7f060024
			public const int abc_search_url_text_selected = 2131099684;
			
			// aapt resource value: 0x7f0600c3
			public const int abc_secondary_text_material_dark = 2131099843;
			
			// aapt resource value: 0x7f0600c4
			public const int abc_secondary_text_material_light = 2131099844;
			
			// aapt resource value: 0x7f060025
			public const int accent_material_dark = 2131099685;
			
			// aapt resource value: 0x7f060026
			public const int accent_material_light = 2131099686;
			
			// aapt resource value: 0x7f060027
			public const int background_floating_material_dark = 2131099687;
			
			// aapt resource value: 0x7f060028
			public const int background_floating_material_light = 2131099688;
			
			// aapt resource value: 0x7f060029
			public const int background_material_dark = 2131099689;
			
			// aapt resource value: 0x7f06002a
			public const int background_material_light = 2131099690;
			
			// aapt resource value: 0x7f060090
			public const int bank_card_selector_background = 2131099792;
			
			// aapt resource value: 0x7f06002b
			public const int bright_foreground_disabled_material_dark = 2131099691;
			
			// aapt resource value: 0x7f06002c
			public const int bright_foreground_disabled_material_light = 2131099692;
			
			// aapt resource value: 0x7f06002d
			public const int bright_foreground_inverse_material_dark = 2131099693;
			
			// aapt resource value: 0x7f06002e
			public const int bright_foreground_inverse_material_light = 2131099694;
			
			// aapt resource value: 0x7f06002f
			public const int bright_foreground_material_dark = 2131099695;
			
			// aapt resource value: 0x7f060030
			public const int bright_foreground_material_light = 2131099696;
			
			// aapt resource value: 0x7f060031
			public const int button_material_dark = 2131099697;
			
			// aapt resource value: 0x7f060032
			public const int button_material_light = 2131099698;
			
			// aapt resource value: 0x7f06001d
			public const int cardview_dark_background = 2131099677;
			
			// aapt resource value: 0x7f06001e
			public const int cardview_light_background = 2131099678;
			
			// aapt resource value: 0x7f06001f
			public const int cardview_shadow_end_color = 2131099679;
			
			// aapt resource value: 0x7f060020
			public const int cardview_shadow_start_color = 2131099680;
			
			// aapt resource value: 0x7f06008d
			public const int circle_do_hint_color = 2131099789;
			
			// aapt resource value: 0x7f060064
			public const int com_facebook_blue = 2131099748;
			
			// aapt resource value: 0x7f060065
			public const int com_facebook_button_background_color = 2131099749;
			
			// aapt resource value: 0x7f060066
			public const int com_facebook_button_background_color_disabled = 2131099750;
			
			// aapt resource value: 0x7f060067
			public const int com_facebook_button_background_color_focused = 2131099751;
			
			// aapt resource value: 0x7f060068
			public const int com_facebook_button_background_color_focused_disabled = 2131099752;
			
			// aapt resource value: 0x7f060069
			public const int com_facebook_button_background_color_pressed = 2131099753;
			
			// aapt resource value: 0x7f06006a
			public const int com_facebook_button_background_color_selected = 2131099754;
			
			// aapt resource value: 0x7f06006b
			public const int com_facebook_button_border_color_focused = 2131099755;
			
			// aapt resource value: 0x7f06006c
			public const int com_facebook_button_login_silver_background_color = 2131099756;
			
			// aapt resource value: 0x7f06006d
			public const int com_facebook_button_login_silver_background_color_pressed = 2131099757;
			
			// aapt resource value: 0x7f06006e
			public const int com_facebook_button_send_background_color = 2131099758;
			
			// aapt resource value: 0x7f06006f
			public const int com_facebook_button_send_background_color_pressed = 2131099759;
			
			// aapt resource value: 0x7f0600c5
			public const int com_facebook_button_text_color = 2131099845;
			
			// aapt resource value: 0x7f060070
			public const int com_facebook_device_auth_text = 2131099760;
			
			// aapt resource value: 0x7f060071
			public const int com_facebook_likeboxcountview_border_color = 2131099761;
			
			// aapt resource value: 0x7f060072
			public const int com_facebook_likeboxcountview_text_color = 2131099762;
			
			// aapt resource value: 0x7f060073
			public const int com_facebook_likeview_text_color = 2131099763;
			
			// aapt resource value: 0x7f060074
			public const int com_facebook_messenger_blue = 2131099764;
			
			// aapt resource value: 0x7f0600c6
			public const int com_facebook_send_button_text_color = 2131099846;
			
			// aapt resource value: 0x7f060075
			public const int com_facebook_share_button_text_color = 2131099765;
			
			// aapt resource value: 0x7f0600c7
			public const int common_google_signin_btn_text_dark = 2131099847;
			
			// aapt resource value: 0x7f06000d
			public const int common_google_signin_btn_text_dark_default = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public const int common_google_signin_btn_text_dark_disabled = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public const int common_google_signin_btn_text_dark_focused = 2131099663;
			
			// aapt resource value: 0x7f060010
			public const int common_google_signin_btn_text_dark_pressed = 2131099664;
			
			// aapt resource value: 0x7f0600c8
			public const int common_google_signin_btn_text_light = 2131099848;
			
			// aapt resource value: 0x7f060011
			public const int common_google_signin_btn_text_light_default = 2131099665;
			
			// aapt resource value: 0x7f060012
			public const int common_google_signin_btn_text_light_disabled = 2131099666;
			
			// aapt resource value: 0x7f060013
			public const int common_google_signin_btn_text_light_focused = 2131099667;
			
			// aapt resource value: 0x7f060014
			public const int common_google_signin_btn_text_light_pressed = 2131099668;
			
			// aapt resource value: 0x7f0600c9
			public const int common_plus_signin_btn_text_dark = 2131099849;
			
			// aapt resource value: 0x7f060015
			public const int common_plus_signin_btn_text_dark_default = 2131099669;
			
			// aapt resource value: 0x7f060016
			public const int common_plus_signin_btn_text_dark_disabled = 2131099670;
			
			// aapt resource value: 0x7f060017
			public const int common_plus_signin_btn_text_dark_focused = 2131099671;
			
			// aapt resource value: 0x7f060018
			public const int common_plus_signin_btn_text_dark_pressed = 2131099672;
			
			// aapt resource value: 0x7f0600ca
			public const int common_plus_signin_btn_text_light = 2131099850;
			
			// aapt resource value: 0x7f060019
			public const int common_plus_signin_btn_text_light_default = 2131099673;
			
			// aapt resource value: 0x7f06001a
			public const int common_plus_signin_btn_text_light_disabled = 2131099674;
			
			// aapt resource value: 0x7f06001b
			public const int common_plus_signin_btn_text_light_focused = 2131099675;
			
			// aapt resource value: 0x7f06001c
			public const int common_plus_signin_btn_text_light_pressed = 2131099676;
			
			// aapt resource value: 0x7f06008f
			public const int default_color = 2131099791;
			
			// aapt resource value: 0x7f0600cb
			public const int delivery_bar_text_color = 2131099851;
			
			// aapt resource value: 0x7f06005b
			public const int design_fab_shadow_end_color = 2131099739;
			
			// aapt resource value: 0x7f06005c
			public const int design_fab_shadow_mid_color = 2131099740;
			
			// aapt resource value: 0x7f06005d
			public const int design_fab_shadow_start_color = 2131099741;
			
			// aapt resource value: 0x7f06005e
			public const int design_fab_stroke_end_inner_color = 2131099742;
			
			// aapt resource value: 0x7f06005f
			public const int design_fab_stroke_end_outer_color = 2131099743;
			
			// aapt resource value: 0x7f060060
			public const int design_fab_stroke_top_inner_color = 2131099744;
			
			// aapt resource value: 0x7f060061
			public const int design_fab_stroke_top_outer_color = 2131099745;
			
			// aapt resource value: 0x7f060062
			public const int design_snackbar_background_color = 2131099746;
			
			// aapt resource value: 0x7f060063
			public const int design_textinput_error_color = 2131099747;
			
			// aapt resource value: 0x7f060033
			public const int dim_foreground_disabled_material_dark = 2131099699;
			
			// aapt resource value: 0x7f060034
			public const int dim_foreground_disabled_material_light = 2131099700;
			
			// aapt resource value: 0x7f060035
			public const int dim_foreground_material_dark = 2131099701;
			
			// aapt resource value: 0x7f060036
			public const int dim_foreground_material_light = 2131099702;
			
			// aapt resource value: 0x7f0600cc
			public const int edit_text_tintable = 2131099852;
			
			// aapt resource value: 0x7f0600cd
			public const int edit_text_tintable_messagebox = 2131099853;
			
			// aapt resource value: 0x7f060037
			public const int foreground_material_dark = 2131099703;
			
			// aapt resource value: 0x7f060038
			public const int foreground_material_light = 2131099704;
			
			// aapt resource value: 0x7f060039
			public const int highlighted_text_material_dark = 2131099705;
			
			// aapt resource value: 0x7f06003a
			public const int highlighted_text_material_light = 2131099706;
			
			// aapt resource value: 0x7f06003b
			public const int hint_foreground_material_dark = 2131099707;
			
			// aapt resource value: 0x7f06003c
			public const int hint_foreground_material_light = 2131099708;
			
			// aapt resource value: 0x7f060076
			public const int hockeyapp_background_header = 2131099766;
			
			// aapt resource value: 0x7f060077
			public const int hockeyapp_background_light = 2131099767;
			
			// aapt resource value: 0x7f060078
			public const int hockeyapp_background_white = 2131099768;
			
			// aapt resource value: 0x7f060079
			public const int hockeyapp_button_background = 2131099769;
			
			// aapt resource value: 0x7f06007a
			public const int hockeyapp_button_background_pressed = 2131099770;
			
			// aapt resource value: 0x7f06007b
			public const int hockeyapp_button_background_selected = 2131099771;
			
			// aapt resource value: 0x7f06007c
			public const int hockeyapp_text_black = 2131099772;
			
			// aapt resource value: 0x7f06007d
			public const int hockeyapp_text_light = 2131099773;
			
			// aapt resource value: 0x7f06007e
			public const int hockeyapp_text_normal = 2131099774;
			
			// aapt resource value: 0x7f06007f
			public const int hockeyapp_text_white = 2131099775;
			
			// aapt resource value: 0x7f060087
			public const int loading_screen_progressbar_background = 2131099783;
			
			// aapt resource value: 0x7f06003d
			public const int material_blue_grey_800 = 2131099709;
			
			// aapt resource value: 0x7f06003e
			public const int material_blue_grey_900 = 2131099710;
			
			// aapt resource value: 0x7f06003f
			public const int material_blue_grey_950 = 2131099711;
			
			// aapt resource value: 0x7f060040
			public const int material_deep_teal_200 = 2131099712;
			
			// aapt resource value: 0x7f060041
			public const int material_deep_teal_500 = 2131099713;
			
			// aapt resource value: 0x7f060042
			public const int material_grey_100 = 2131099714;
			
			// aapt resource value: 0x7f060043
			public const int material_grey_300 = 2131099715;
			
			// aapt resource value: 0x7f060044
			public const int material_grey_50 = 2131099716;
			
			// aapt resource value: 0x7f060045
			public const int material_grey_600 = 2131099717;
			
			// aapt resource value: 0x7f060046
			public const int material_grey_800 = 2131099718;
			
			// aapt resource value: 0x7f060047
			public const int material_grey_850 = 2131099719;
			
			// aapt resource value: 0x7f060048
			public const int material_grey_900 = 2131099720;
			
			// aapt resource value: 0x7f0600ce
			public const int messagebox_button_color = 2131099854;
			
			// aapt resource value: 0x7f0600cf
			public const int messagebox_button_color_accent = 2131099855;
			
			// aapt resource value: 0x7f06008e
			public const int pressed_color = 2131099790;
			
			// aapt resource value: 0x7f060049
			public const int primary_dark_material_dark = 2131099721;
			
			// aapt resource value: 0x7f06004a
			public const int primary_dark_material_light = 2131099722;
			
			// aapt resource value: 0x7f06004b
			public const int primary_material_dark = 2131099723;
			
			// aapt resource value: 0x7f06004c
			public const int primary_material_light = 2131099724;
			
			// aapt resource value: 0x7f06004d
			public const int primary_text_default_material_dark = 2131099725;
			
			// aapt resource value: 0x7f06004e
			public const int primary_text_default_material_light = 2131099726;
			
			// aapt resource value: 0x7f06004f
			public const int primary_text_disabled_material_dark = 2131099727;
			
			// aapt resource value: 0x7f060050
			public const int primary_text_disabled_material_light = 2131099728;
			
			// aapt resource value: 0x7f060051
			public const int ripple_material_dark = 2131099729;
			
			// aapt resource value: 0x7f060052
			public const int ripple_material_light = 2131099730;
			
			// aapt resource value: 0x7f060053
			public const int secondary_text_default_material_dark = 2131099731;
			
			// aapt resource value: 0x7f060054
			public const int secondary_text_default_material_light = 2131099732;
			
			// aapt resource value: 0x7f060055
			public const int secondary_text_disabled_material_dark = 2131099733;
			
			// aapt resource value: 0x7f060056
			public const int secondary_text_disabled_material_light = 2131099734;
			
			// aapt resource value: 0x7f06008c
			public const int sum_input_line_color = 2131099788;
			
			// aapt resource value: 0x7f060088
			public const int swipe_to_refresh_1 = 2131099784;
			
			// aapt resource value: 0x7f060089
			public const int swipe_to_refresh_2 = 2131099785;
			
			// aapt resource value: 0x7f06008a
			public const int swipe_to_refresh_3 = 2131099786;
			
			// aapt resource value: 0x7f06008b
			public const int swipe_to_refresh_4 = 2131099787;
			
			// aapt resource value: 0x7f060057
			public const int switch_thumb_disabled_material_dark = 2131099735;
			
			// aapt resource value: 0x7f060058
			public const int switch_thumb_disabled_material_light = 2131099736;
			
			// aapt resource value: 0x7f0600d0
			public const int switch_thumb_material_dark = 2131099856;
			
			// aapt resource value: 0x7f0600d1
			public const int switch_thumb_material_light = 2131099857;
			
			// aapt resource value: 0x7f060059
			public const int switch_thumb_normal_material_dark = 2131099737;
			
			// aapt resource value: 0x7f06005a
			public const int switch_thumb_normal_material_light = 2131099738;
			
			// aapt resource value: 0x7f0600d2
			public const int text_color_for_button = 2131099858;
			
			// aapt resource value: 0x7f060000
			public const int wallet_bright_foreground_disabled_holo_light = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int wallet_bright_foreground_holo_dark = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int wallet_bright_foreground_holo_light = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int wallet_dim_foreground_disabled_holo_dark = 2131099651;
			
			// aapt resource value: 0x7f060004
			public const int wallet_dim_foreground_holo_dark = 2131099652;
			
			// aapt resource value: 0x7f060005
			public const int wallet_dim_foreground_inverse_disabled_holo_dark = 2131099653;
			
			// aapt resource value: 0x7f060006
			public const int wallet_dim_foreground_inverse_holo_dark = 2131099654;
			
			// aapt resource value: 0x7f060007
			public const int wallet_highlighted_text_holo_dark = 2131099655;
			
			// aapt resource value: 0x7f060008
			public const int wallet_highlighted_text_holo_light = 2131099656;
			
			// aapt resource value: 0x7f060009
			public const int wallet_hint_foreground_holo_dark = 2131099657;
			
			// aapt resource value: 0x7f06000a
			public const int wallet_hint_foreground_holo_light = 2131099658;
			
			// aapt resource value: 0x7f06000b
			public const int wallet_holo_blue_light = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public const int wallet_link_text_light = 2131099660;
			
			// aapt resource value: 0x7f0600d3
			public const int wallet_primary_text_holo_light = 2131099859;
			
			// aapt resource value: 0x7f0600d4
			public const int wallet_secondary_text_holo_dark = 2131099860;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Dimension {
			
			// aapt resource value: 0x7f0a0012
			public const int abc_action_bar_content_inset_material = 2131361810;
			
			// aapt resource value: 0x7f0a0006
			public const int abc_action_bar_default_height_material = 2131361798;
			
			// aapt resource value: 0x7f0a0013
			public const int abc_action_bar_default_padding_end_material = 2131361811;
			
			// aapt resource value: 0x7f0a0014
			public const int abc_action_bar_default_padding_start_material = 2131361812;
			
			// aapt resource value: 0x7f0a0016
			public const int abc_action_bar_icon_vertical_padding_material = 2131361814;
			
			// aapt resource value: 0x7f0a0017
			public const int abc_action_bar_overflow_padding_end_material = 2131361815;
			
			// aapt resource value: 0x7f0a0018
			public const int abc_action_bar_overflow_padding_start_material = 2131361816;
			
			// aapt resource value: 0x7f0a0007
			public const int abc_action_bar_progress_bar_size = 2131361799;
			
			// aapt resource value: 0x7f0a0019
			public const int abc_action_bar_stacked_max_height = 2131361817;
			
			// aapt resource value: 0x7f0a001a
			public const int abc_action_bar_stacked_tab_max_width = 2131361818;
			
			// aapt resource value: 0x7f0a001b
			public const int abc_action_bar_subtitle_bottom_margin_material = 2131361819;
			
			// aapt resource value: 0x7f0a001c
			public const int abc_action_bar_subtitle_top_margin_material = 2131361820;
			
			// aapt resource value: 0x7f0a001d
			public const int abc_action_button_min_height_material = 2131361821;
			
			// aapt resource value: 0x7f0a001e
			public const int abc_action_button_min_width_material = 2131361822;
			
			// aapt resource value: 0x7f0a001f
			public const int abc_action_button_min_width_overflow_material = 2131361823;
			
			// aapt resource value: 0x7f0a0005
			public const int abc_alert_dialog_button_bar_height = 2131361797;
			
			// aapt resource value: 0x7f0a0020
			public const int abc_button_inset_horizontal_material = 2131361824;
			
			// aapt resource value: 0x7f0a0021
			public const int abc_button_inset_vertical_material = 2131361825;
			
			// aapt resource value: 0x7f0a0022
			public const int abc_button_padding_horizontal_material = 2131361826;
			
			// aapt resource value: 0x7f0a0023
			public const int abc_button_padding_vertical_material = 2131361827;
			
			// aapt resource value: 0x7f0a000a
			public const int abc_config_prefDialogWidth = 2131361802;
			
			// aapt resource value: 0x7f0a0024
			public const int abc_control_corner_material = 2131361828;
			
			// aapt resource value: 0x7f0a0025
			public const int abc_control_inset_material = 2131361829;
			
			// aapt resource value: 0x7f0a0026
			public const int abc_control_padding_material = 2131361830;
			
			// aapt resource value: 0x7f0a000b
			public const int abc_dialog_fixed_height_major = 2131361803;
			
			// aapt resource value: 0x7f0a000c
			public const int abc_dialog_fixed_height_minor = 2131361804;
			
			// aapt resource value: 0x7f0a000d
			public const int abc_dialog_fixed_width_major = 2131361805;
			
			// aapt resource value: 0x7f0a000e
			public const int abc_dialog_fixed_width_minor = 2131361806;
			
			// aapt resource value: 0x7f0a0027
			public const int abc_dialog_list_padding_vertical_material = 2131361831;
			
			// aapt resource value: 0x7f0a000f
			public const int abc_dialog_min_width_major = 2131361807;
			
			// aapt resource value: 0x7f0a0010
			public const int abc_dialog_min_width_minor = 2131361808;
			
			// aapt resource value: 0x7f0a0028
			public const int abc_dialog_padding_material = 2131361832;
			
			// aapt resource value: 0x7f0a0029
			public const int abc_dialog_padding_top_material = 2131361833;
			
			// aapt resource value: 0x7f0a002a
			public const int abc_disabled_alpha_material_dark = 2131361834;
			
			// aapt resource value: 0x7f0a002b
			public const int abc_disabled_alpha_material_light = 2131361835;
			
			// aapt resource value: 0x7f0a002c
			public const int abc_dropdownitem_icon_width = 2131361836;
			
			// aapt resource value: 0x7f0a002d
			public const int abc_dropdownitem_text_padding_left = 2131361837;
			
			// aapt resource value: 0x7f0a002e
			public const int abc_dropdownitem_text_padding_right = 2131361838;
			
			// aapt resource value: 0x7f0a002f
			public const int abc_edit_text_inset_bottom_material = 2131361839;
			
			// aapt resource value: 0x7f0a0030
			public const int abc_edit_text_inset_horizontal_material = 2131361840;
			
			// aapt resource value: 0x7f0a0031
			public const int abc_edit_text_inset_top_material = 2131361841;
			
			// aapt resource value: 0x7f0a0032
			public const int abc_floating_window_z = 2131361842;
			
			// aapt resource value: 0x7f0a0033
			public const int abc_list_item_padding_horizontal_material = 2131361843;
			
			// aapt resource value: 0x7f0a0034
			public const int abc_panel_menu_list_width = 2131361844;
			
			// aapt resource value: 0x7f0a0035
			public const int abc_search_view_preferred_width = 2131361845;
			
			// aapt resource value: 0x7f0a0011
			public const int abc_search_view_text_min_width = 2131361809;
			
			// aapt resource value: 0x7f0a0036
			public const int abc_seekbar_track_background_height_material = 2131361846;
			
			// aapt resource value: 0x7f0a0037
			public const int abc_seekbar_track_progress_height_material = 2131361847;
			
			// aapt resource value: 0x7f0a0038
			public const int abc_select_dialog_padding_start_material = 2131361848;
			
			// aapt resource value: 0x7f0a0015
			public const int abc_switch_padding = 2131361813;
			
			// aapt resource value: 0x7f0a0039
			public const int abc_text_size_body_1_material = 2131361849;
			
			// aapt resource value: 0x7f0a003a
			public const int abc_text_size_body_2_material = 2131361850;
			
			// aapt resource value: 0x7f0a003b
			public const int abc_text_size_button_material = 2131361851;
			
			// aapt resource value: 0x7f0a003c
			public const int abc_text_size_caption_material = 2131361852;
			
			// aapt resource value: 0x7f0a003d
			public const int abc_text_size_display_1_material = 2131361853;
			
			// aapt resource value: 0x7f0a003e
			public const int abc_text_size_display_2_material = 2131361854;
			
			// aapt resource value: 0x7f0a003f
			public const int abc_text_size_display_3_material = 2131361855;
			
			// aapt resource value: 0x7f0a0040
			public const int abc_text_size_display_4_material = 2131361856;
			
			// aapt resource value: 0x7f0a0041
			public const int abc_text_size_headline_material = 2131361857;
			
			// aapt resource value: 0x7f0a0042
			public const int abc_text_size_large_material = 2131361858;
			
			// aapt resource value: 0x7f0a0043
			public const int abc_text_size_medium_material = 2131361859;
			
			// aapt resource value: 0x7f0a0044
			public const int abc_text_size_menu_material = 2131361860;
			
			// aapt resource value: 0x7f0a0045
			public const int abc_text_size_small_material = 2131361861;
			
			// aapt resource value: 0x7f0a0046
			public const int abc_text_size_subhead_material = 2131361862;
			
			// aapt resource value: 0x7f0a0008
			public const int abc_text_size_subtitle_material_toolbar = 2131361800;
			
			// aapt resource value: 0x7f0a0047
			public const int abc_text_size_title_material = 2131361863;
			
			// aapt resource value: 0x7f0a0009
			public const int abc_text_size_title_material_toolbar = 2131361801;
			
			// aapt resource value: 0x7f0a0093
			public const int app_action_bar_height = 2131361939;
			
			// aapt resource value: 0x7f0a009c
			public const int arrow_down_margin_top = 2131361948;
			
			// aapt resource value: 0x7f0a009d
			public const int arrow_size = 2131361949;
			
			// aapt resource value: 0x7f0a00aa
			public const int bage_bottom_padding = 2131361962;
			
			// aapt resource value: 0x7f0a0095
			public const int bank_card_height = 2131361941;
			
			// aapt resource value: 0x7f0a0096
			public const int bank_card_width = 2131361942;
			
			// aapt resource value: 0x7f0a0082
			public const int base_margin_eight = 2131361922;
			
			// aapt resource value: 0x7f0a0086
			public const int base_margin_forty_eight = 2131361926;
			
			// aapt resource value: 0x7f0a0085
			public const int base_margin_fourteen = 2131361925;
			
			// aapt resource value: 0x7f0a0083
			public const int base_margin_sixteen = 2131361923;
			
			// aapt resource value: 0x7f0a0084
			public const int base_margin_twenty_four = 2131361924;
			
			// aapt resource value: 0x7f0a0092
			public const int bill_right_padding = 2131361938;
			
			// aapt resource value: 0x7f0a008a
			public const int bottom_control_button_elevation = 2131361930;
			
			// aapt resource value: 0x7f0a0097
			public const int bottom_panel_button_height = 2131361943;
			
			// aapt resource value: 0x7f0a00b2
			public const int card_validation_header_text = 2131361970;
			
			// aapt resource value: 0x7f0a008b
			public const int card_view_content_padding_bottom = 2131361931;
			
			// aapt resource value: 0x7f0a008c
			public const int card_view_content_padding_left = 2131361932;
			
			// aapt resource value: 0x7f0a008d
			public const int card_view_content_padding_right = 2131361933;
			
			// aapt resource value: 0x7f0a008e
			public const int card_view_content_padding_top = 2131361934;
			
			// aapt resource value: 0x7f0a0088
			public const int card_view_corner_radius = 2131361928;
			
			// aapt resource value: 0x7f0a0089
			public const int card_view_elevation = 2131361929;
			
			// aapt resource value: 0x7f0a0002
			public const int cardview_compat_inset_shadow = 2131361794;
			
			// aapt resource value: 0x7f0a0003
			public const int cardview_default_elevation = 2131361795;
			
			// aapt resource value: 0x7f0a0004
			public const int cardview_default_radius = 2131361796;
			
			// aapt resource value: 0x7f0a006c
			public const int com_facebook_auth_dialog_corner_radius = 2131361900;
			
			// aapt resource value: 0x7f0a006d
			public const int com_facebook_auth_dialog_corner_radius_oversized = 2131361901;
			
			// aapt resource value: 0x7f0a006e
			public const int com_facebook_button_corner_radius = 2131361902;
			
			// aapt resource value: 0x7f0a006f
			public const int com_facebook_likeboxcountview_border_radius = 2131361903;
			
			// aapt resource value: 0x7f0a0070
			public const int com_facebook_likeboxcountview_border_width = 2131361904;
			
			// aapt resource value: 0x7f0a0071
			public const int com_facebook_likeboxcountview_caret_height = 2131361905;
			
			// aapt resource value: 0x7f0a0072
			public const int com_facebook_likeboxcountview_caret_width = 2131361906;
			
			// aapt resource value: 0x7f0a0073
			public const int com_facebook_likeboxcountview_text_padding = 2131361907;
			
			// aapt resource value: 0x7f0a0074
			public const int com_facebook_likeboxcountview_text_size = 2131361908;
			
			// aapt resource value: 0x7f0a0075
			public const int com_facebook_likeview_edge_padding = 2131361909;
			
			// aapt resource value: 0x7f0a0076
			public const int com_facebook_likeview_internal_padding = 2131361910;
			
			// aapt resource value: 0x7f0a0077
			public const int com_facebook_likeview_text_size = 2131361911;
			
			// aapt resource value: 0x7f0a0078
			public const int com_facebook_profilepictureview_preset_size_large = 2131361912;
			
			// aapt resource value: 0x7f0a0079
			public const int com_facebook_profilepictureview_preset_size_normal = 2131361913;
			
			// aapt resource value: 0x7f0a007a
			public const int com_facebook_profilepictureview_preset_size_small = 2131361914;
			
			// aapt resource value: 0x7f0a007b
			public const int com_facebook_share_button_compound_drawable_padding = 2131361915;
			
			// aapt resource value: 0x7f0a007c
			public const int com_facebook_share_button_padding_bottom = 2131361916;
			
			// aapt resource value: 0x7f0a007d
			public const int com_facebook_share_button_padding_left = 2131361917;
			
			// aapt resource value: 0x7f0a007e
			public const int com_facebook_share_button_padding_right = 2131361918;
			
			// aapt resource value: 0x7f0a007f
			public const int com_facebook_share_button_padding_top = 2131361919;
			
			// aapt resource value: 0x7f0a0080
			public const int com_facebook_share_button_text_size = 2131361920;
			
			// aapt resource value: 0x7f0a0081
			public const int com_facebook_tooltip_horizontal_padding = 2131361921;
			
			// aapt resource value: 0x7f0a0001
			public const int default_gap = 2131361793;
			
			// aapt resource value: 0x7f0a0058
			public const int design_appbar_elevation = 2131361880;
			
			// aapt resource value: 0x7f0a0059
			public const int design_fab_border_width = 2131361881;
			
			// aapt resource value: 0x7f0a005a
			public const int design_fab_content_size = 2131361882;
			
			// aapt resource value: 0x7f0a005b
			public const int design_fab_elevation = 2131361883;
			
			// aapt resource value: 0x7f0a005c
			public const int design_fab_size_mini = 2131361884;
			
			// aapt resource value: 0x7f0a005d
			public const int design_fab_size_normal = 2131361885;
			
			// aapt resource value: 0x7f0a005e
			public const int design_fab_translation_z_pressed = 2131361886;
			
			// aapt resource value: 0x7f0a005f
			public const int design_navigation_elevation = 2131361887;
			
			// aapt resource value: 0x7f0a0060
			public const int design_navigation_icon_padding = 2131361888;
			
			// aapt resource value: 0x7f0a0061
			public const int design_navigation_icon_size = 2131361889;
			
			// aapt resource value: 0x7f0a0062
			public const int design_navigation_max_width = 2131361890;
			
			// aapt resource value: 0x7f0a0063
			public const int design_navigation_padding_bottom = 2131361891;
			
			// aapt resource value: 0x7f0a0057
			public const int design_navigation_padding_top_default = 2131361879;
			
			// aapt resource value: 0x7f0a0064
			public const int design_navigation_separator_vertical_padding = 2131361892;
			
			// aapt resource value: 0x7f0a0050
			public const int design_snackbar_action_inline_max_width = 2131361872;
			
			// aapt resource value: 0x7f0a0051
			public const int design_snackbar_background_corner_radius = 2131361873;
			
			// aapt resource value: 0x7f0a0065
			public const int design_snackbar_elevation = 2131361893;
			
			// aapt resource value: 0x7f0a0052
			public const int design_snackbar_extra_spacing_horizontal = 2131361874;
			
			// aapt resource value: 0x7f0a0053
			public const int design_snackbar_max_width = 2131361875;
			
			// aapt resource value: 0x7f0a0054
			public const int design_snackbar_min_width = 2131361876;
			
			// aapt resource value: 0x7f0a0066
			public const int design_snackbar_padding_horizontal = 2131361894;
			
			// aapt resource value: 0x7f0a0067
			public const int design_snackbar_padding_vertical = 2131361895;
			
			// aapt resource value: 0x7f0a0055
			public const int design_snackbar_padding_vertical_2lines = 2131361877;
			
			// aapt resource value: 0x7f0a0068
			public const int design_snackbar_text_size = 2131361896;
			
			// aapt resource value: 0x7f0a0069
			public const int design_tab_max_width = 2131361897;
			
			// aapt resource value: 0x7f0a0056
			public const int design_tab_scrollable_min_width = 2131361878;
			
			// aapt resource value: 0x7f0a006a
			public const int design_tab_text_size = 2131361898;
			
			// aapt resource value: 0x7f0a006b
			public const int design_tab_text_size_2line = 2131361899;
			
			// aapt resource value: 0x7f0a00a3
			public const int dialog_window_margin = 2131361955;
			
			// aapt resource value: 0x7f0a0048
			public const int disabled_alpha_material_dark = 2131361864;
			
			// aapt resource value: 0x7f0a0049
			public const int disabled_alpha_material_light = 2131361865;
			
			// aapt resource value: 0x7f0a0099
			public const int do_bottom_panel_height = 2131361945;
			
			// aapt resource value: 0x7f0a00b6
			public const int do_hint_button_size = 2131361974;
			
			// aapt resource value: 0x7f0a00b5
			public const int do_hint_description_size = 2131361973;
			
			// aapt resource value: 0x7f0a009b
			public const int do_success_screen_horizontal_margin = 2131361947;
			
			// aapt resource value: 0x7f0a0094
			public const int greeting_toolbar_height = 2131361940;
			
			// aapt resource value: 0x7f0a00b9
			public const int header_icon_size = 2131361977;
			
			// aapt resource value: 0x7f0a00b8
			public const int header_text_size = 2131361976;
			
			// aapt resource value: 0x7f0a004a
			public const int highlight_alpha_material_colored = 2131361866;
			
			// aapt resource value: 0x7f0a004b
			public const int highlight_alpha_material_dark = 2131361867;
			
			// aapt resource value: 0x7f0a004c
			public const int highlight_alpha_material_light = 2131361868;
			
			// aapt resource value: 0x7f0a009f
			public const int info_screen_networks_icon_size = 2131361951;
			
			// aapt resource value: 0x7f0a00a7
			public const int input_sum_cell_height = 2131361959;
			
			// aapt resource value: 0x7f0a00a8
			public const int input_sum_input_height = 2131361960;
			
			// aapt resource value: 0x7f0a00ab
			public const int input_sum_text = 2131361963;
			
			// aapt resource value: 0x7f0a00ac
			public const int input_sum_text_large = 2131361964;
			
			// aapt resource value: 0x7f0a00a4
			public const int invite_button_height = 2131361956;
			
			// aapt resource value: 0x7f0a00a5
			public const int invite_button_shift = 2131361957;
			
			// aapt resource value: 0x7f0a00a6
			public const int invite_button_shift_direct = 2131361958;
			
			// aapt resource value: 0x7f0a00af
			public const int invite_friend_screen_promo_header_text = 2131361967;
			
			// aapt resource value: 0x7f0a0098
			public const int item_description_container_height = 2131361944;
			
			// aapt resource value: 0x7f0a0000
			public const int item_touch_helper_max_drag_scroll_per_frame = 2131361792;
			
			// aapt resource value: 0x7f0a00a0
			public const int main_screen_card_height = 2131361952;
			
			// aapt resource value: 0x7f0a00b7
			public const int main_screen_offset_for_hint = 2131361975;
			
			// aapt resource value: 0x7f0a009e
			public const int main_screen_section_column_width = 2131361950;
			
			// aapt resource value: 0x7f0a00ae
			public const int main_screen_section_header_text = 2131361966;
			
			// aapt resource value: 0x7f0a00ad
			public const int main_screen_special_card_header_text = 2131361965;
			
			// aapt resource value: 0x7f0a00a1
			public const int main_screen_special_card_height = 2131361953;
			
			// aapt resource value: 0x7f0a00a2
			public const int main_screen_special_card_image_width = 2131361954;
			
			// aapt resource value: 0x7f0a009a
			public const int material_horizontal_margin = 2131361946;
			
			// aapt resource value: 0x7f0a0090
			public const int navigation_buttons_block_height = 2131361936;
			
			// aapt resource value: 0x7f0a008f
			public const int navigation_buttons_block_height_wide = 2131361935;
			
			// aapt resource value: 0x7f0a0087
			public const int navigation_drawer_width = 2131361927;
			
			// aapt resource value: 0x7f0a004d
			public const int notification_large_icon_height = 2131361869;
			
			// aapt resource value: 0x7f0a004e
			public const int notification_large_icon_width = 2131361870;
			
			// aapt resource value: 0x7f0a004f
			public const int notification_subtext_size = 2131361871;
			
			// aapt resource value: 0x7f0a00a9
			public const int promo_code_qr_size = 2131361961;
			
			// aapt resource value: 0x7f0a00b1
			public const int promocode_base_size = 2131361969;
			
			// aapt resource value: 0x7f0a00b0
			public const int promocode_larger_size = 2131361968;
			
			// aapt resource value: 0x7f0a00b3
			public const int qr_code_digital_content_padding = 2131361971;
			
			// aapt resource value: 0x7f0a00b4
			public const int qr_code_digital_size = 2131361972;
			
			// aapt resource value: 0x7f0a00ba
			public const int test_text_size = 2131361978;
			
			// aapt resource value: 0x7f0a0091
			public const int zero_dp = 2131361937;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
	}
}
#pragma warning restore 1591
