#pragma warning disable 1591

namespace com.syvetor.partner.fenlenex {
	
	
	/// <summary>Helper class that defines all resource IDs in the current MonoAndroid UI project..</summary>
	public partial class Resource {
		
		public partial class Id {
			
			public const int about = 2131427498;
			
			public const int about_application_header = 2131427660;
			
			public const int about_application_web_view = 2131427661;
			
			public const int about_button = 2131427497;
			
			public const int about_partner_web_view = 2131427658;
			
			public const int action0 = 2131428134;
			
			public const int action_bar = 2131427473;
			
			public const int action_bar_activity_content = 2131427329;
			
			public const int action_bar_container = 2131427472;
			
			public const int action_bar_root = 2131427468;
			
			public const int action_bar_spinner = 2131427330;
			
			public const int action_bar_subtitle = 2131427442;
			
			public const int action_bar_title = 2131427441;
			
			public const int action_button = 2131427911;
			
			public const int action_context_bar = 2131427474;
			
			public const int action_divider = 2131428138;
			
			public const int action_menu_divider = 2131427331;
			
			public const int action_menu_presenter = 2131427332;
			
			public const int action_mode_bar = 2131427470;
			
			public const int action_mode_bar_stub = 2131427469;
			
			public const int action_mode_close_button = 2131427443;
			
			public const int action_search = 2131428177;
			
			public const int action_share = 2131428174;
			
			public const int action_text = 2131427912;
			
			public const int activity_chooser_view_content = 2131427444;
			
			public const int actual_points = 2131428017;
			
			public const int actuality_period = 2131427493;
			
			public const int actuality_period_wrapper = 2131427492;
			
			public const int add_remove_control = 2131427581;
			
			public const int add_to_cart_control = 2131427580;
			
			public const int address = 2131427727;
			
			public const int address_details_input = 2131427611;
			
			public const int address_details_input_wrapper = 2131427610;
			
			public const int address_first_line = 2131427908;
			
			public const int address_input = 2131427609;
			
			public const int address_input_wrapper = 2131427608;
			
			public const int address_second_line = 2131427909;
			
			public const int adjust_height = 2131427376;
			
			public const int adjust_width = 2131427377;
			
			public const int alertTitle = 2131427456;
			
			public const int alignBounds = 2131427384;
			
			public const int alignMargins = 2131427385;
			
			public const int always = 2131427415;
			
			public const int amount = 2131427728;
			
			public const int amount_header = 2131427734;
			
			public const int amount_input = 2131427722;
			
			public const int amount_input_wrapper = 2131427721;
			
			public const int amount_text = 2131427969;
			
			public const int amount_value = 2131427735;
			
			public const int android_pay = 2131427371;
			
			public const int android_pay_dark = 2131427362;
			
			public const int android_pay_light = 2131427363;
			
			public const int android_pay_light_with_border = 2131427364;
			
			public const int animated_bottom_view = 2131427944;
			
			public const int another_card_container = 2131427740;
			
			public const int answers_checkbox = 2131428154;
			
			public const int answers_input = 2131427968;
			
			public const int answers_input_wrapper = 2131427967;
			
			public const int answers_spinner = 2131427960;
			
			public const int app_version_text = 2131427815;
			
			public const int app_version_tile = 2131427814;
			
			public const int application_name_text = 2131427652;
			
			public const int apply_config_changes = 2131427884;
			
			public const int auto = 2131427381;
			
			public const int auto_code = 2131428176;
			
			public const int automatic = 2131427436;
			
			public const int background_image = 2131427663;
			
			public const int badges_container = 2131427575;
			
			public const int beginning = 2131427413;
			
			public const int bill_card = 2131427837;
			
			public const int bill_card_itself = 2131427838;
			
			public const int bill_details = 2131427830;
			
			public const int bill_detalization_list = 2131427512;
			
			public const int bill_name = 2131427507;
			
			public const int bill_number = 2131427508;
			
			public const int bills_list = 2131427833;
			
			public const int bonus_points_icon = 2131427671;
			
			public const int bonus_points_text = 2131427672;
			
			public const int bonus_points_value = 2131427670;
			
			public const int bonuses_container = 2131427666;
			
			public const int book_now = 2131427355;
			
			public const int bottom = 2131427386;
			
			public const int bottom_container = 2131427536;
			
			public const int bottom_delimiter = 2131427537;
			
			public const int bottom_line = 2131427673;
			
			public const int bottom_panel = 2131427559;
			
			public const int box_count = 2131427433;
			
			public const int button = 2131427434;
			
			public const int button1 = 2131427793;
			
			public const int button2 = 2131427794;
			
			public const int button3 = 2131427795;
			
			public const int button4 = 2131427796;
			
			public const int button5 = 2131427797;
			
			public const int button6 = 2131427798;
			
			public const int button7 = 2131427799;
			
			public const int button8 = 2131427800;
			
			public const int button9 = 2131427801;
			
			public const int buttonPanel = 2131427451;
			
			public const int button_add_response = 2131428037;
			
			public const int button_attachment = 2131428032;
			
			public const int button_comma = 2131427802;
			
			public const int button_del = 2131427807;
			
			public const int button_find_on_map = 2131427655;
			
			public const int button_login = 2131428042;
			
			public const int button_more = 2131428083;
			
			public const int button_preview_text = 2131428116;
			
			public const int button_refresh = 2131428038;
			
			public const int button_send = 2131428033;
			
			public const int button_text = 2131427847;
			
			public const int button_text_card = 2131427846;
			
			public const int button_update = 2131428046;
			
			public const int button_zero = 2131427803;
			
			public const int buttons_container = 2131428124;
			
			public const int buttons_header_container = 2131427680;
			
			public const int buttons_panel = 2131428061;
			
			public const int buyButton = 2131427351;
			
			public const int buy_now = 2131427356;
			
			public const int buy_with = 2131427357;
			
			public const int buy_with_google = 2131427358;
			
			public const int call_tech_support = 2131427776;
			
			public const int call_to_support_container = 2131427987;
			
			public const int cancel_action = 2131428135;
			
			public const int cancel_button = 2131427853;
			
			public const int card = 2131427736;
			
			public const int card_another = 2131427742;
			
			public const int card_card_icon = 2131427741;
			
			public const int card_delete_icon = 2131427739;
			
			public const int card_image = 2131427530;
			
			public const int card_imageview = 2131428097;
			
			public const int card_itself = 2131427737;
			
			public const int card_label = 2131427576;
			
			public const int card_logo = 2131428148;
			
			public const int card_number = 2131427490;
			
			public const int card_number_wrapper = 2131427489;
			
			public const int card_picture = 2131427738;
			
			public const int card_preview = 2131427682;
			
			public const int card_price = 2131427548;
			
			public const int card_price_coin = 2131427549;
			
			public const int card_price_view = 2131428119;
			
			public const int card_text = 2131427824;
			
			public const int card_text_container = 2131427923;
			
			public const int card_title = 2131427688;
			
			public const int card_wide = 2131428076;
			
			public const int cards_container = 2131427619;
			
			public const int cards_list = 2131427724;
			
			public const int cards_selector_container = 2131427725;
			
			public const int cards_view_pager = 2131427726;
			
			public const int cart = 2131428175;
			
			public const int cart_checkout_label = 2131427920;
			
			public const int cart_coin_icon = 2131427917;
			
			public const int cart_container = 2131427573;
			
			public const int cart_icon = 2131427918;
			
			public const int cart_image_text_view = 2131427891;
			
			public const int cart_minus_button = 2131427600;
			
			public const int cart_order = 2131427601;
			
			public const int cart_panel = 2131427572;
			
			public const int cart_panel_button = 2131427890;
			
			public const int cart_panel_container = 2131427590;
			
			public const int cart_plus_button = 2131427602;
			
			public const int cart_positions_count = 2131427919;
			
			public const int cart_price = 2131427921;
			
			public const int category_description = 2131427924;
			
			public const int center = 2131427387;
			
			public const int center_horizontal = 2131427388;
			
			public const int center_vertical = 2131427389;
			
			public const int certificate_image = 2131427999;
			
			public const int change_city_icon = 2131427750;
			
			public const int change_city_stroke = 2131427752;
			
			public const int change_city_text = 2131427751;
			
			public const int change_city_view = 2131427749;
			
			public const int change_language_icon = 2131427754;
			
			public const int change_language_stroke = 2131427756;
			
			public const int change_language_text = 2131427755;
			
			public const int change_language_view = 2131427753;
			
			public const int checkBox = 2131427961;
			
			public const int checkbox = 2131427465;
			
			public const int checkbox_container = 2131427637;
			
			public const int checkbox_text = 2131428092;
			
			public const int checkout_button_text = 2131427894;
			
			public const int checkout_panel_button = 2131427893;
			
			public const int choice_list = 2131428059;
			
			public const int choose_card_prompt = 2131427723;
			
			public const int chronometer = 2131428141;
			
			public const int classic = 2131427365;
			
			public const int clear_cache_button = 2131427872;
			
			public const int clip_horizontal = 2131427390;
			
			public const int clip_vertical = 2131427391;
			
			public const int clock_icon = 2131427771;
			
			public const int close_button = 2131427948;
			
			public const int code_digital_hint_text_view = 2131427565;
			
			public const int code_digital_text_view = 2131427563;
			
			public const int code_timer = 2131427570;
			
			public const int code_validation_digits = 2131427569;
			
			public const int code_validation_hint_text = 2131427568;
			
			public const int collapseActionView = 2131427416;
			
			public const int com_facebook_body_frame = 2131427855;
			
			public const int com_facebook_button_xout = 2131427857;
			
			public const int com_facebook_device_auth_instructions = 2131427850;
			
			public const int com_facebook_device_dialog_title = 2131427849;
			
			public const int com_facebook_fragment_container = 2131427848;
			
			public const int com_facebook_login_activity_progress_bar = 2131427854;
			
			public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131427859;
			
			public const int com_facebook_tooltip_bubble_view_text_body = 2131427858;
			
			public const int com_facebook_tooltip_bubble_view_top_pointer = 2131427856;
			
			public const int commission_view = 2131427731;
			
			public const int confirmation_code = 2131427851;
			
			public const int connection_type_icon = 2131428115;
			
			public const int contacts_container = 2131427657;
			
			public const int container = 2131428091;
			
			public const int container_container = 2131427717;
			
			public const int container_panel = 2131427532;
			
			public const int container_panel1 = 2131427531;
			
			public const int content = 2131428117;
			
			public const int contentFrame = 2131428173;
			
			public const int contentPanel = 2131427457;
			
			public const int content_container = 2131427503;
			
			public const int content_description = 2131427871;
			
			public const int content_panel = 2131428058;
			
			public const int control_container = 2131427885;
			
			public const int count_selector = 2131427910;
			
			public const int counter_container = 2131427916;
			
			public const int cross = 2131427829;
			
			public const int currency = 2131427729;
			
			public const int custom = 2131427463;
			
			public const int customPanel = 2131427462;
			
			public const int custom_rating = 2131428072;
			
			public const int cvv_input = 2131427496;
			
			public const int cvv_input_wrapper = 2131427495;
			
			public const int dark = 2131427343;
			
			public const int date_picker = 2131427615;
			
			public const int debug_server_url = 2131427882;
			
			public const int decor_content_parent = 2131427471;
			
			public const int default_activity_button = 2131427447;
			
			public const int delete_button = 2131427928;
			
			public const int delivery_address = 2131427631;
			
			public const int delivery_address_header = 2131427630;
			
			public const int delivery_bottom_panel = 2131427889;
			
			public const int delivery_controls_container = 2131427577;
			
			public const int delivery_controls_panel = 2131427579;
			
			public const int delivery_phone = 2131427633;
			
			public const int delivery_phone_header = 2131427632;
			
			public const int delivery_sum_text_view = 2131427892;
			
			public const int delivery_text_card_wide = 2131427825;
			
			public const int delivery_time = 2131427629;
			
			public const int delivery_time_header = 2131427628;
			
			public const int delivery_warning = 2131427942;
			
			public const int description = 2131427977;
			
			public const int description_container = 2131427703;
			
			public const int description_item = 2131428095;
			
			public const int description_text = 2131428113;
			
			public const int description_webview = 2131427585;
			
			public const int design_menu_item_action_area = 2131427901;
			
			public const int design_menu_item_action_area_stub = 2131427900;
			
			public const int design_menu_item_text = 2131427899;
			
			public const int design_navigation_view = 2131427898;
			
			public const int detalization_header = 2131427510;
			
			public const int detalization_value = 2131427511;
			
			public const int detalization_view = 2131427509;
			
			public const int dialog_card_view = 2131428055;
			
			public const int dialog_header = 2131427904;
			
			public const int dialog_input = 2131428105;
			
			public const int dialog_search_view = 2131428104;
			
			public const int dialog_top_level = 2131428054;
			
			public const int digital_code = 2131427695;
			
			public const int digital_code_container = 2131427567;
			
			public const int digital_code_container2 = 2131427694;
			
			public const int digital_code_text = 2131427696;
			
			public const int disableHome = 2131427402;
			
			public const int disclamer = 2131427640;
			
			public const int display_always = 2131427437;
			
			public const int do_card = 2131428066;
			
			public const int do_category_card = 2131427922;
			
			public const int do_item_card = 2131427929;
			
			public const int do_success_collapsing_toolbar = 2131427982;
			
			public const int donate_with = 2131427359;
			
			public const int donate_with_google = 2131427360;
			
			public const int drawer_container = 2131428130;
			
			public const int drawer_footer = 2131428131;
			
			public const int drawer_layout = 2131427526;
			
			public const int dummy_pdi_header = 2131427551;
			
			public const int dynamic_wallet_button_fragment = 2131427620;
			
			public const int edit_profile_icon = 2131427758;
			
			public const int edit_profile_stroke = 2131427760;
			
			public const int edit_profile_text = 2131427759;
			
			public const int edit_profile_view = 2131427757;
			
			public const int edit_query = 2131427475;
			
			public const int editable_line = 2131427730;
			
			public const int edittext = 2131428096;
			
			public const int elua_text = 2131427790;
			
			public const int email_input = 2131427647;
			
			public const int email_input_wrapper = 2131427646;
			
			public const int email_sign_in_button = 2131427787;
			
			public const int email_sign_in_icon = 2131427788;
			
			public const int email_sign_in_text = 2131427789;
			
			public const int end = 2131427392;
			
			public const int end_padder = 2131428145;
			
			public const int enterAlways = 2131427420;
			
			public const int enterAlwaysCollapsed = 2131427421;
			
			public const int exitUntilCollapsed = 2131427422;
			
			public const int expand_activities_button = 2131427445;
			
			public const int expandable_arrow = 2131427936;
			
			public const int expanded_menu = 2131427464;
			
			public const int extra_line = 2131428060;
			
			public const int extra_space = 2131428062;
			
			public const int facebook_sign_in_button = 2131427778;
			
			public const int facebook_sign_in_icon = 2131427779;
			
			public const int facebook_sign_in_text = 2131427780;
			
			public const int feedback_full_view = 2131427949;
			
			public const int feedback_hint_text = 2131427950;
			
			public const int feedback_message_container = 2131428070;
			
			public const int feedback_outlet_button = 2131427954;
			
			public const int feedback_outlet_input = 2131427953;
			
			public const int feedback_outlet_input_wrapper = 2131427952;
			
			public const int feedback_outlet_view = 2131427951;
			
			public const int feedback_text_input = 2131427956;
			
			public const int feedback_text_input_wrapper = 2131427955;
			
			public const int feedback_toolbar = 2131427943;
			
			public const int fill = 2131427393;
			
			public const int fill_horizontal = 2131427394;
			
			public const int fill_vertical = 2131427395;
			
			public const int find_on_map_container = 2131427653;
			
			public const int first_header = 2131427505;
			
			public const int first_hint = 2131428020;
			
			public const int first_part = 2131428158;
			
			public const int first_value = 2131427506;
			
			public const int @fixed = 2131427428;
			
			public const int focus_catcher = 2131427591;
			
			public const int form_header = 2131427554;
			
			public const int form_title = 2131427553;
			
			public const int fragment_container = 2131427650;
			
			public const int free_modifier_description = 2131427930;
			
			public const int full_delivery_container = 2131427586;
			
			public const int full_section_container = 2131427649;
			
			public const int geofence_subscription_checkbox = 2131427767;
			
			public const int geofence_subscription_text = 2131427766;
			
			public const int get_points_container = 2131427669;
			
			public const int gift_description = 2131428012;
			
			public const int gift_is_done = 2131427998;
			
			public const int gift_name = 2131428001;
			
			public const int gift_name_header = 2131428000;
			
			public const int gift_price = 2131428003;
			
			public const int gift_price_header = 2131428002;
			
			public const int gift_title = 2131428011;
			
			public const int google_sign_in_button = 2131427781;
			
			public const int google_sign_in_icon = 2131427782;
			
			public const int google_sign_in_text = 2131427783;
			
			public const int google_wallet_classic = 2131427366;
			
			public const int google_wallet_grayscale = 2131427367;
			
			public const int google_wallet_monochrome = 2131427368;
			
			public const int grayscale = 2131427369;
			
			public const int greeting_image = 2131428013;
			
			public const int group_modifiers_container = 2131427340;
			
			public const int header = 2131427831;
			
			public const int header_image = 2131427651;
			
			public const int header_panel = 2131428057;
			
			public const int header_panel_success_screen = 2131427981;
			
			public const int header_text = 2131427946;
			
			public const int helper_scrollview = 2131427945;
			
			public const int hint_container = 2131428160;
			
			public const int hint_description = 2131427978;
			
			public const int hint_description_button = 2131427980;
			
			public const int hint_description_text = 2131427979;
			
			public const int hint_icon = 2131428161;
			
			public const int hint_press_to_continue = 2131428019;
			
			public const int hint_text = 2131428162;
			
			public const int holo_dark = 2131427345;
			
			public const int holo_light = 2131427346;
			
			public const int home = 2131427333;
			
			public const int homeAsUp = 2131427403;
			
			public const int horizontal = 2131427382;
			
			public const int hybrid = 2131427372;
			
			public const int icon = 2131427449;
			
			public const int icon_call = 2131427811;
			
			public const int icon_no_elements = 2131427571;
			
			public const int icon_only = 2131427378;
			
			public const int icon_place = 2131427907;
			
			public const int icon_points = 2131428101;
			
			public const int ifRoom = 2131427417;
			
			public const int image = 2131427446;
			
			public const int image_item = 2131428093;
			
			public const int image_mes = 2131428098;
			
			public const int indicator = 2131428164;
			
			public const int info = 2131428144;
			
			public const int info_button = 2131428123;
			
			public const int info_button_container = 2131428122;
			
			public const int inline = 2131427435;
			
			public const int input = 2131427804;
			
			public const int input_email = 2131428028;
			
			public const int input_form_root = 2131427550;
			
			public const int input_message = 2131428030;
			
			public const int input_name = 2131428027;
			
			public const int input_password = 2131428041;
			
			public const int input_subject = 2131428029;
			
			public const int input_sum_currency = 2131427806;
			
			public const int input_sum_string = 2131427805;
			
			public const int instruction = 2131427808;
			
			public const int instruction_text = 2131427809;
			
			public const int interval_chooser = 2131427613;
			
			public const int invite_friend_header = 2131427665;
			
			public const int is_selected = 2131427925;
			
			public const int item_count = 2131427938;
			
			public const int item_description = 2131427862;
			
			public const int item_description_container = 2131427861;
			
			public const int item_desctiption = 2131427939;
			
			public const int item_header_text = 2131427915;
			
			public const int item_icon = 2131428133;
			
			public const int item_image = 2131427558;
			
			public const int item_image1 = 2131428118;
			
			public const int item_name = 2131427860;
			
			public const int item_preview_icon = 2131427959;
			
			public const int item_preview_text = 2131427888;
			
			public const int item_price = 2131427886;
			
			public const int item_remove = 2131427887;
			
			public const int item_touch_helper_previous_elevation = 2131427328;
			
			public const int keypad = 2131427792;
			
			public const int label_author = 2131428048;
			
			public const int label_date = 2131428049;
			
			public const int label_last_updated = 2131428035;
			
			public const int label_message = 2131428024;
			
			public const int label_text = 2131428050;
			
			public const int label_title = 2131428044;
			
			public const int label_version = 2131428045;
			
			public const int large = 2131427439;
			
			public const int last_sync_text = 2131427817;
			
			public const int last_sync_tile = 2131427816;
			
			public const int leave_feedback_header_text = 2131428071;
			
			public const int left = 2131427396;
			
			public const int left_button = 2131428125;
			
			public const int left_drawer = 2131428132;
			
			public const int light = 2131427344;
			
			public const int like_button = 2131427685;
			
			public const int like_header = 2131427683;
			
			public const int line1 = 2131428139;
			
			public const int line3 = 2131428143;
			
			public const int listMode = 2131427400;
			
			public const int list_attachments = 2131428051;
			
			public const int list_container = 2131427718;
			
			public const int list_feedback_messages = 2131428039;
			
			public const int list_header_image = 2131428063;
			
			public const int list_image = 2131428074;
			
			public const int list_item = 2131427448;
			
			public const int loadingProgressBar = 2131427791;
			
			public const int logo_only = 2131427361;
			
			public const int loyalty_notification = 2131427339;
			
			public const int main_screen_list = 2131427699;
			
			public const int map = 2131427991;
			
			public const int mapWithOverlay = 2131427700;
			
			public const int map_icon = 2131428172;
			
			public const int map_line = 2131427656;
			
			public const int map_with_overlay = 2131427958;
			
			public const int marker_description = 2131427702;
			
			public const int match_parent = 2131427353;
			
			public const int media_actions = 2131428137;
			
			public const int menu_card = 2131427820;
			
			public const int menu_card_image = 2131427574;
			
			public const int menu_card_order = 2131427583;
			
			public const int menu_card_price = 2131427578;
			
			public const int message_social_icon = 2131428107;
			
			public const int message_social_input = 2131428108;
			
			public const int messenger_send_button = 2131428114;
			
			public const int middle = 2131427414;
			
			public const int mini = 2131427427;
			
			public const int minus_button = 2131427582;
			
			public const int mode_switcher = 2131427826;
			
			public const int modifier_group_description = 2131427935;
			
			public const int modifier_group_name = 2131427932;
			
			public const int modifier_header = 2131427931;
			
			public const int modifier_name = 2131427937;
			
			public const int modifiers_container = 2131427865;
			
			public const int modifiers_count = 2131427933;
			
			public const int monochrome = 2131427370;
			
			public const int month_due_hint = 2131427494;
			
			public const int multicode_bottom_panel = 2131427538;
			
			public const int multicode_button_text = 2131427540;
			
			public const int multicode_count = 2131428087;
			
			public const int multicode_icon = 2131428088;
			
			public const int multicode_info_button = 2131427693;
			
			public const int multicode_info_button_container = 2131427692;
			
			public const int multicode_info_text = 2131427539;
			
			public const int multicode_minus_button = 2131428128;
			
			public const int multicode_panel = 2131428086;
			
			public const int multicode_plus_button = 2131428129;
			
			public const int multicode_selector_panel = 2131428127;
			
			public const int multicode_text = 2131427691;
			
			public const int multicode_view = 2131427690;
			
			public const int multiply = 2131427408;
			
			public const int nameRow = 2131428152;
			
			public const int name_input = 2131427643;
			
			public const int name_input_wrapper = 2131427642;
			
			public const int native_form_fragment = 2131427555;
			
			public const int navigation_buttons = 2131427488;
			
			public const int navigation_buttons_container = 2131427556;
			
			public const int navigation_buttons_layout = 2131428120;
			
			public const int navigation_header_container = 2131427897;
			
			public const int need_to_pay_header = 2131427521;
			
			public const int need_to_pay_value = 2131427522;
			
			public const int need_to_pay_view = 2131427520;
			
			public const int network_icon = 2131428052;
			
			public const int network_title = 2131428053;
			
			public const int never = 2131427418;
			
			public const int never_display = 2131427438;
			
			public const int no_address_container = 2131427973;
			
			public const int no_address_header = 2131427975;
			
			public const int no_address_icon = 2131427974;
			
			public const int no_address_text = 2131427976;
			
			public const int no_elements_container = 2131427587;
			
			public const int no_elements_header = 2131427588;
			
			public const int no_elements_text = 2131427589;
			
			public const int no_elements_view = 2131427719;
			
			public const int no_unpaid_bills = 2131427834;
			
			public const int none = 2131427341;
			
			public const int normal = 2131427373;
			
			public const int not_now_button = 2131428073;
			
			public const int number_value = 2131427964;
			
			public const int nutrition = 2131427864;
			
			public const int offer_details_web_view = 2131427698;
			
			public const int open_graph = 2131427430;
			
			public const int order_address = 2131427986;
			
			public const int order_address_header = 2131427985;
			
			public const int order_header = 2131428067;
			
			public const int order_info = 2131428068;
			
			public const int order_items_container = 2131427625;
			
			public const int order_number = 2131427623;
			
			public const int order_number_header = 2131427984;
			
			public const int order_status = 2131427624;
			
			public const int other_card_text = 2131428151;
			
			public const int other_card_text_container = 2131428150;
			
			public const int out_of_time = 2131427971;
			
			public const int outlet_address = 2131427992;
			
			public const int outlet_name = 2131427704;
			
			public const int outlet_phone_container = 2131427994;
			
			public const int outlet_working_hours_container = 2131427993;
			
			public const int outlets_address = 2131427705;
			
			public const int outlets_address_icon = 2131427706;
			
			public const int outlets_address_text = 2131427707;
			
			public const int outlets_metro = 2131427708;
			
			public const int outlets_metro_icon = 2131427709;
			
			public const int outlets_metro_text = 2131427710;
			
			public const int outlets_opening_hours = 2131427714;
			
			public const int outlets_opening_hours_icon = 2131427715;
			
			public const int outlets_opening_hours_text = 2131427716;
			
			public const int outlets_phones = 2131427711;
			
			public const int outlets_phones_icon = 2131427712;
			
			public const int outlets_phones_text_container = 2131427713;
			
			public const int overlay = 2131427701;
			
			public const int overlay_panel = 2131427863;
			
			public const int padding_view = 2131427840;
			
			public const int page = 2131427431;
			
			public const int pager = 2131428163;
			
			public const int panel_scroll = 2131428056;
			
			public const int parallax = 2131427425;
			
			public const int parentPanel = 2131427453;
			
			public const int partner_id_input = 2131427883;
			
			public const int pay_button = 2131427841;
			
			public const int pay_button_text = 2131427842;
			
			public const int pay_text = 2131427621;
			
			public const int pay_total = 2131427622;
			
			public const int paying_method_title = 2131427618;
			
			public const int payment_amount_hint = 2131427491;
			
			public const int payment_card = 2131428146;
			
			public const int payment_card_itself = 2131428147;
			
			public const int payment_method_text = 2131427927;
			
			public const int payment_system_logo = 2131427828;
			
			public const int payment_system_logo_container = 2131427926;
			
			public const int percents_header = 2131427732;
			
			public const int percents_value = 2131427733;
			
			public const int period_bage = 2131428064;
			
			public const int period_calendar_icon = 2131427543;
			
			public const int period_calendar_text = 2131427544;
			
			public const int period_clock_icon = 2131427545;
			
			public const int period_clock_text = 2131427546;
			
			public const int period_panel = 2131427542;
			
			public const int period_panel_offer = 2131428075;
			
			public const int period_present_text = 2131428065;
			
			public const int phone = 2131427989;
			
			public const int phone_header = 2131427988;
			
			public const int phone_input = 2131427636;
			
			public const int phone_input_wrapper = 2131427635;
			
			public const int phone_number_prompt = 2131427634;
			
			public const int phone_text = 2131427940;
			
			public const int pickers_container = 2131427614;
			
			public const int pin = 2131427426;
			
			public const int place_container = 2131427906;
			
			public const int planets_spinner = 2131427819;
			
			public const int plus_button = 2131427584;
			
			public const int point_mark = 2131427654;
			
			public const int points = 2131428100;
			
			public const int preview_text = 2131427533;
			
			public const int price = 2131427839;
			
			public const int price_and_count_container = 2131427821;
			
			public const int price_coin = 2131427914;
			
			public const int price_container = 2131427547;
			
			public const int price_text = 2131427913;
			
			public const int proceed_with_no_presents_button = 2131427720;
			
			public const int process_description = 2131427995;
			
			public const int production = 2131427347;
			
			public const int profile_identifier_text = 2131427813;
			
			public const int profile_identifier_tile = 2131427812;
			
			public const int progress_bar = 2131427852;
			
			public const int progress_circular = 2131427334;
			
			public const int progress_horizontal = 2131427335;
			
			public const int progress_spinner = 2131428102;
			
			public const int progress_text = 2131428103;
			
			public const int promo_code_digits = 2131427675;
			
			public const int promo_code_header = 2131427674;
			
			public const int push_subscription_checkbox = 2131427764;
			
			public const int push_subscription_text = 2131427763;
			
			public const int qr_code = 2131427566;
			
			public const int qr_code_digital = 2131427564;
			
			public const int qr_code_digital_view = 2131427562;
			
			public const int qr_container = 2131427676;
			
			public const int question_text = 2131428153;
			
			public const int questions_container = 2131427648;
			
			public const int questions_container_container = 2131427552;
			
			public const int radio = 2131427467;
			
			public const int radio_autotest = 2131427880;
			
			public const int radio_group = 2131427965;
			
			public const int radio_group_servers = 2131427876;
			
			public const int radio_priemka = 2131427879;
			
			public const int radio_release = 2131427877;
			
			public const int radio_test = 2131427878;
			
			public const int radio_zukov = 2131427881;
			
			public const int rate_button = 2131427957;
			
			public const int ratingbar = 2131427947;
			
			public const int ready_icon = 2131427983;
			
			public const int realty_owner_checkbox = 2131427638;
			
			public const int realty_owner_text = 2131427639;
			
			public const int receipt_border = 2131427607;
			
			public const int recycler_container = 2131428007;
			
			public const int recycler_content = 2131427818;
			
			public const int recycler_footer = 2131428010;
			
			public const int recycler_header = 2131427827;
			
			public const int recycler_view = 2131427504;
			
			public const int refresh_container = 2131427810;
			
			public const int register_prompt = 2131427641;
			
			public const int remove_icon = 2131428149;
			
			public const int required_label = 2131427934;
			
			public const int restore_points_icon = 2131427746;
			
			public const int restore_points_stroke = 2131427748;
			
			public const int restore_points_text = 2131427747;
			
			public const int restore_points_view = 2131427745;
			
			public const int right = 2131427397;
			
			public const int right_anchor = 2131428121;
			
			public const int right_button = 2131428126;
			
			public const int right_drawer = 2131427697;
			
			public const int root = 2131427557;
			
			public const int round_delivery_badge_text = 2131427823;
			
			public const int round_delivery_badge_view = 2131427822;
			
			public const int sandbox = 2131427348;
			
			public const int satellite = 2131427374;
			
			public const int screen = 2131427409;
			
			public const int scroll = 2131427423;
			
			public const int scrollIndicatorDown = 2131427461;
			
			public const int scrollIndicatorUp = 2131427458;
			
			public const int scrollView = 2131427459;
			
			public const int scroll_view = 2131427560;
			
			public const int scrollable = 2131427429;
			
			public const int search_badge = 2131427477;
			
			public const int search_bar = 2131427476;
			
			public const int search_button = 2131427478;
			
			public const int search_close_btn = 2131427483;
			
			public const int search_edit_frame = 2131427479;
			
			public const int search_go_btn = 2131427485;
			
			public const int search_mag_icon = 2131427480;
			
			public const int search_plate = 2131427481;
			
			public const int search_recycler_view = 2131427972;
			
			public const int search_src_text = 2131427482;
			
			public const int search_voice_btn = 2131427486;
			
			public const int second_hint = 2131428021;
			
			public const int second_part = 2131428159;
			
			public const int second_step = 2131427684;
			
			public const int section_cards = 2131428081;
			
			public const int section_description = 2131428009;
			
			public const int section_header = 2131428008;
			
			public const int section_header_text = 2131428082;
			
			public const int section_wide = 2131428077;
			
			public const int section_wide_first_text = 2131428078;
			
			public const int section_wide_image = 2131428022;
			
			public const int section_wide_itself = 2131428085;
			
			public const int section_wide_second_text = 2131428023;
			
			public const int secure_service_image = 2131427501;
			
			public const int secure_service_text = 2131427502;
			
			public const int see_info_button = 2131428069;
			
			public const int select_dialog_listview = 2131427487;
			
			public const int selectionDetails = 2131427352;
			
			public const int send_button = 2131427773;
			
			public const int send_logs_button = 2131427875;
			
			public const int send_sync_button = 2131427873;
			
			public const int set_button = 2131427903;
			
			public const int share_to_friends_button = 2131427664;
			
			public const int short_description = 2131427534;
			
			public const int shortcut = 2131427466;
			
			public const int showCustom = 2131427404;
			
			public const int showHome = 2131427405;
			
			public const int showTitle = 2131427406;
			
			public const int show_qr_fragment_texts_container = 2131428157;
			
			public const int single_button = 2131427970;
			
			public const int slide = 2131427342;
			
			public const int small = 2131427440;
			
			public const int sms_code_input = 2131427770;
			
			public const int sms_code_input_wrapper = 2131427769;
			
			public const int sms_problems = 2131427775;
			
			public const int sms_problems_container = 2131427774;
			
			public const int sms_sent_text = 2131427768;
			
			public const int snackbar_action = 2131427896;
			
			public const int snackbar_text = 2131427895;
			
			public const int snap = 2131427424;
			
			public const int socialLayout = 2131427677;
			
			public const int social_buttons_header = 2131427681;
			
			public const int social_buttons_panel = 2131427659;
			
			public const int social_containers_row_1 = 2131427678;
			
			public const int social_containers_row_2 = 2131427679;
			
			public const int social_description = 2131427777;
			
			public const int space = 2131428018;
			
			public const int spacer = 2131427452;
			
			public const int spinner = 2131427966;
			
			public const int split_action_bar = 2131427336;
			
			public const int src_atop = 2131427410;
			
			public const int src_in = 2131427411;
			
			public const int src_over = 2131427412;
			
			public const int standard = 2131427379;
			
			public const int star_1 = 2131427866;
			
			public const int star_2 = 2131427867;
			
			public const int star_3 = 2131427868;
			
			public const int star_4 = 2131427869;
			
			public const int star_5 = 2131427870;
			
			public const int start = 2131427398;
			
			public const int status_bar_latest_event_content = 2131428136;
			
			public const int status_header = 2131427990;
			
			public const int step_header = 2131427997;
			
			public const int step_indicator = 2131427996;
			
			public const int step_input = 2131428156;
			
			public const int step_text = 2131428155;
			
			public const int strange_button = 2131427874;
			
			public const int strict_sandbox = 2131427349;
			
			public const int stripeCvc = 2131428171;
			
			public const int stripeExpiration = 2131428170;
			
			public const int stripeImage = 2131428165;
			
			public const int stripeLastFour = 2131428169;
			
			public const int stripeLayoutOne = 2131428166;
			
			public const int stripeLayoutTwo = 2131428168;
			
			public const int stripeNumber = 2131428167;
			
			public const int styled_icon = 2131428106;
			
			public const int submit_area = 2131427484;
			
			public const int subscribe_to_geofence_view = 2131427765;
			
			public const int subscribe_to_push_title = 2131427762;
			
			public const int subscribe_to_push_view = 2131427761;
			
			public const int subsection_card = 2131427843;
			
			public const int subsection_card_itself = 2131427844;
			
			public const int subsection_card_wide = 2131428090;
			
			public const int subsection_container = 2131428084;
			
			public const int subsection_image = 2131428089;
			
			public const int subsection_text = 2131427845;
			
			public const int subtotal_container = 2131427592;
			
			public const int subtotal_text = 2131427594;
			
			public const int subtotal_title = 2131427593;
			
			public const int success_status_icon = 2131427835;
			
			public const int success_status_message = 2131427836;
			
			public const int success_status_title = 2131427905;
			
			public const int sum_value = 2131427689;
			
			public const int surname_input = 2131427645;
			
			public const int surname_input_wrapper = 2131427644;
			
			public const int tabMode = 2131427401;
			
			public const int tabs = 2131427524;
			
			public const int tariff_first_header = 2131427514;
			
			public const int tariff_first_value = 2131427515;
			
			public const int tariff_name = 2131427518;
			
			public const int tariff_subheader = 2131427516;
			
			public const int tariff_subvalue = 2131427517;
			
			public const int tariff_value = 2131427519;
			
			public const int tariff_view = 2131427513;
			
			public const int tax_container = 2131427595;
			
			public const int tax_text = 2131427597;
			
			public const int tax_title = 2131427596;
			
			public const int terrain = 2131427375;
			
			public const int test = 2131427350;
			
			public const int test1 = 2131427686;
			
			public const int text = 2131427962;
			
			public const int text2 = 2131428142;
			
			public const int textSpacerNoButtons = 2131427460;
			
			public const int text_headline = 2131428040;
			
			public const int text_points = 2131428099;
			
			public const int textview = 2131428109;
			
			public const int time = 2131428140;
			
			public const int timePicker1 = 2131427902;
			
			public const int time_details_container = 2131427527;
			
			public const int time_details_icon = 2131427528;
			
			public const int time_details_text = 2131427529;
			
			public const int time_input = 2131427617;
			
			public const int time_input_header = 2131427612;
			
			public const int time_picker = 2131427616;
			
			public const int time_text = 2131427772;
			
			public const int tip_container = 2131427598;
			
			public const int tip_text = 2131427603;
			
			public const int tip_title = 2131427599;
			
			public const int title = 2131427450;
			
			public const int title_item = 2131428094;
			
			public const int title_template = 2131427455;
			
			public const int toolbar = 2131427523;
			
			public const int toolbar_header = 2131428014;
			
			public const int top = 2131427399;
			
			public const int topPanel = 2131427454;
			
			public const int top_container = 2131427662;
			
			public const int top_highlight = 2131428015;
			
			public const int top_image = 2131427687;
			
			public const int top_level_container = 2131427668;
			
			public const int top_line = 2131427667;
			
			public const int top_shift = 2131428016;
			
			public const int top_spacer = 2131427561;
			
			public const int total_container = 2131427604;
			
			public const int total_price_coin = 2131427627;
			
			public const int total_price_text = 2131427626;
			
			public const int total_text = 2131427606;
			
			public const int total_title = 2131427605;
			
			public const int unable_custom_reason = 2131427535;
			
			public const int unknown = 2131427432;
			
			public const int up = 2131427337;
			
			public const int useLogo = 2131427407;
			
			public const int use_again_checkbox = 2131427499;
			
			public const int use_again_text = 2131427500;
			
			public const int use_period_block = 2131427541;
			
			public const int user_email_description = 2131428005;
			
			public const int user_email_header = 2131428004;
			
			public const int user_email_input = 2131428006;
			
			public const int value = 2131427832;
			
			public const int value_to_show = 2131427963;
			
			public const int vertical = 2131427383;
			
			public const int view_header = 2131428043;
			
			public const int view_offset_helper = 2131427338;
			
			public const int viewpager = 2131427525;
			
			public const int vk_sign_in_button = 2131427784;
			
			public const int vk_sign_in_icon = 2131427785;
			
			public const int vk_sign_in_text = 2131427786;
			
			public const int web_progress_bar = 2131428111;
			
			public const int web_update_details = 2131428047;
			
			public const int web_view = 2131428112;
			
			public const int web_view_container = 2131428110;
			
			public const int wide = 2131427380;
			
			public const int wide_card = 2131428079;
			
			public const int wide_card_itself = 2131428080;
			
			public const int withText = 2131427419;
			
			public const int working_hours_text = 2131427941;
			
			public const int wrap_content = 2131427354;
			
			public const int wrapper_attachments = 2131428031;
			
			public const int wrapper_feedback = 2131428026;
			
			public const int wrapper_feedback_scroll = 2131428025;
			
			public const int wrapper_messages = 2131428034;
			
			public const int wrapper_messages_buttons = 2131428036;
			
			public const int your_id_header = 2131427743;
			
			public const int your_id_value = 2131427744;
		}
	}
}
#pragma warning restore 1591
