#pragma warning disable 1591

namespace com.syvetor.partner.fenlenex {
	
	
	/// <summary>
	///  Список ресурсов (строк, картинок, id компонентов)
	/// </summary>
	public partial class Resource {
		
		public partial class Id {
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			// aapt resource value: 0x7f090002
			public const int abc_config_activityDefaultDur = 2131296258;
			
			// aapt resource value: 0x7f090003
			public const int abc_config_activityShortDur = 2131296259;
			
			// aapt resource value: 0x7f090001
			public const int abc_max_action_buttons = 2131296257;
			
			// aapt resource value: 0x7f090007
			public const int accent_flash_opacity = 2131296263;
			
			// aapt resource value: 0x7f090004
			public const int cancel_button_image_alpha = 2131296260;
			
			// aapt resource value: 0x7f090006
			public const int design_snackbar_text_max_lines = 2131296262;
			
			// aapt resource value: 0x7f090000
			public const int google_play_services_version = 2131296256;
			
			// aapt resource value: 0x7f090005
			public const int status_bar_notification_info_maxnum = 2131296261;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int abc_action_bar_title_item = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int abc_action_bar_up_container = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int abc_action_bar_view_list_nav_layout = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int abc_action_menu_item_layout = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int abc_action_menu_layout = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int abc_action_mode_bar = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int abc_action_mode_close_item_material = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int abc_activity_chooser_view = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int abc_activity_chooser_view_list_item = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int abc_alert_dialog_button_bar_material = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int abc_alert_dialog_material = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int abc_dialog_title_material = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int abc_expanded_menu_layout = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int abc_list_menu_item_checkbox = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int abc_list_menu_item_icon = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int abc_list_menu_item_layout = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int abc_list_menu_item_radio = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int abc_popup_menu_item_layout = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int abc_screen_content_include = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int abc_screen_simple = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int abc_screen_simple_overlay_action_mode = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int abc_screen_toolbar = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int abc_search_dropdown_item_icons_2line = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int abc_search_view = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int abc_select_dialog_material = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int activity_bank_card_input = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int activity_bank_card_list = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int activity_bill = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int activity_bills_list = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int activity_card = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int activity_card_form = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int activity_card_new = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int activity_card_validation = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int activity_delivery_cart = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int activity_delivery_item = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int activity_delivery_main = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int activity_digital_ordering_cart = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int activity_digital_ordering_category = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int activity_digital_ordering_checkout = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int activity_digital_ordering_item = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int activity_digital_ordering_main = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int activity_digital_ordering_order_info = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int activity_external_registration_greeting = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int activity_external_registration_register = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int activity_form = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int activity_full_section = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int activity_gift_certificate = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int activity_info = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int activity_invite_friend_description = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int activity_invite_friend_description_bouns_element = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int activity_invite_friend_promocode = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int activity_like_facebook = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int activity_loyalty_card_validation = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int activity_main = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int activity_map = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int activity_multibrand = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int activity_multicode_cart = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int activity_payment_cards = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int activity_payment_start = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int activity_payment_start_card = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int activity_process_chooser = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int activity_profile_settings = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int activity_show_qr = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int activity_sms_authorization = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int activity_social_login = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int activity_special_card_validation = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int activity_splash = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int activity_sum_input = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int activity_tech_support = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int activity_test = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int activity_web_view = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int application_menu_card = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int application_menu_card_text = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int auto_mode_switcher = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int bank_cards_list_header = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int bank_cards_list_item = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public const int bill_details = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int bill_details_item = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int bills_list_fragment = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public const int bills_list_header = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int bills_list_item = 2130903120;
			
			// aapt resource value: 0x7f030051
			public const int button_background_material = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int button_text_adapter_element = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int com_facebook_activity_layout = 2130903123;
			
			// aapt resource value: 0x7f030054
			public const int com_facebook_device_auth_dialog_fragment = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int com_facebook_login_fragment = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int com_facebook_tooltip_bubble = 2130903126;
			
			// aapt resource value: 0x7f030057
			public const int common_item_description = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int custom_rating = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int cvv_helper = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public const int debug_screen = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public const int delivery_cart_item = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int delivery_cart_panel = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public const int design_layout_snackbar = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public const int design_layout_snackbar_include = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int design_layout_tab_icon = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int design_layout_tab_text = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int design_menu_item_action_area = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int design_navigation_item = 2130903138;
			
			// aapt resource value: 0x7f030063
			public const int design_navigation_item_header = 2130903139;
			
			// aapt resource value: 0x7f030064
			public const int design_navigation_item_separator = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int design_navigation_item_subheader = 2130903141;
			
			// aapt resource value: 0x7f030066
			public const int design_navigation_menu = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int design_navigation_menu_item = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int dialofg_advanced_time_picker = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int dialog_list_title = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int dialog_payment_succeeded = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int do_address_list_element = 2130903147;
			
			// aapt resource value: 0x7f03006c
			public const int do_bottom_panel = 2130903148;
			
			// aapt resource value: 0x7f03006d
			public const int do_cart_item_element = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int do_cart_panel = 2130903150;
			
			// aapt resource value: 0x7f03006f
			public const int do_category_card = 2130903151;
			
			// aapt resource value: 0x7f030070
			public const int do_category_description = 2130903152;
			
			// aapt resource value: 0x7f030071
			public const int do_checkout_bank_card_list_item = 2130903153;
			
			// aapt resource value: 0x7f030072
			public const int do_item_card = 2130903154;
			
			// aapt resource value: 0x7f030073
			public const int do_modifier_free_description = 2130903155;
			
			// aapt resource value: 0x7f030074
			public const int do_modifier_header = 2130903156;
			
			// aapt resource value: 0x7f030075
			public const int do_modifier_multi_select = 2130903157;
			
			// aapt resource value: 0x7f030076
			public const int do_modifier_single_select = 2130903158;
			
			// aapt resource value: 0x7f030077
			public const int do_order_info_item = 2130903159;
			
			// aapt resource value: 0x7f030078
			public const int do_place_phone_element = 2130903160;
			
			// aapt resource value: 0x7f030079
			public const int do_place_working_hours_element = 2130903161;
			
			// aapt resource value: 0x7f03007a
			public const int feedback_main_fragment = 2130903162;
			
			// aapt resource value: 0x7f03007b
			public const int feedback_map_fragment = 2130903163;
			
			// aapt resource value: 0x7f03007c
			public const int feedback_search_fragment = 2130903164;
			
			// aapt resource value: 0x7f03007d
			public const int feedback_search_item = 2130903165;
			
			// aapt resource value: 0x7f03007e
			public const int form_answers_spinner = 2130903166;
			
			// aapt resource value: 0x7f03007f
			public const int form_checkbox_multiselect = 2130903167;
			
			// aapt resource value: 0x7f030080
			public const int form_checkbox_multiselect_item = 2130903168;
			
			// aapt resource value: 0x7f030081
			public const int form_number_picker_item = 2130903169;
			
			// aapt resource value: 0x7f030082
			public const int form_select_radio = 2130903170;
			
			// aapt resource value: 0x7f030083
			public const int form_select_radio_item = 2130903171;
			
			// aapt resource value: 0x7f030084
			public const int form_select_spinner = 2130903172;
			
			// aapt resource value: 0x7f030085
			public const int form_text_input_item = 2130903173;
			
			// aapt resource value: 0x7f030086
			public const int form_text_label = 2130903174;
			
			// aapt resource value: 0x7f030087
			public const int fragment_bill_succeeded = 2130903175;
			
			// aapt resource value: 0x7f030088
			public const int fragment_do_delivery_initial = 2130903176;
			
			// aapt resource value: 0x7f030089
			public const int fragment_do_hint = 2130903177;
			
			// aapt resource value: 0x7f03008a
			public const int fragment_do_success = 2130903178;
			
			// aapt resource value: 0x7f03008b
			public const int fragment_do_takeout_initial = 2130903179;
			
			// aapt resource value: 0x7f03008c
			public const int fragment_gift_certificate_form = 2130903180;
			
			// aapt resource value: 0x7f03008d
			public const int fragment_gift_certificate_images = 2130903181;
			
			// aapt resource value: 0x7f03008e
			public const int fragment_gift_certificate_item = 2130903182;
			
			// aapt resource value: 0x7f03008f
			public const int full_section_row = 2130903183;
			
			// aapt resource value: 0x7f030090
			public const int gift_certificate_image_list_item = 2130903184;
			
			// aapt resource value: 0x7f030091
			public const int gift_certificate_items_list_item = 2130903185;
			
			// aapt resource value: 0x7f030092
			public const int greeting_toolbar_element = 2130903186;
			
			// aapt resource value: 0x7f030093
			public const int hint_digital_code_button = 2130903187;
			
			// aapt resource value: 0x7f030094
			public const int hint_special_points = 2130903188;
			
			// aapt resource value: 0x7f030095
			public const int hint_wide_card = 2130903189;
			
			// aapt resource value: 0x7f030096
			public const int hockeyapp_activity_expiry_info = 2130903190;
			
			// aapt resource value: 0x7f030097
			public const int hockeyapp_activity_feedback = 2130903191;
			
			// aapt resource value: 0x7f030098
			public const int hockeyapp_activity_login = 2130903192;
			
			// aapt resource value: 0x7f030099
			public const int hockeyapp_activity_update = 2130903193;
			
			// aapt resource value: 0x7f03009a
			public const int hockeyapp_fragment_update = 2130903194;
			
			// aapt resource value: 0x7f03009b
			public const int hockeyapp_view_feedback_message = 2130903195;
			
			// aapt resource value: 0x7f03009c
			public const int infoscreen_social_network_raw = 2130903196;
			
			// aapt resource value: 0x7f03009d
			public const int invite_friend_social_button = 2130903197;
			
			// aapt resource value: 0x7f03009e
			public const int lp_dialog_layout = 2130903198;
			
			// aapt resource value: 0x7f03009f
			public const int main_list_header_view = 2130903199;
			
			// aapt resource value: 0x7f0300a0
			public const int main_screen_card = 2130903200;
			
			// aapt resource value: 0x7f0300a1
			public const int main_screen_card_content = 2130903201;
			
			// aapt resource value: 0x7f0300a2
			public const int main_screen_do_status_card = 2130903202;
			
			// aapt resource value: 0x7f0300a3
			public const int main_screen_feedback = 2130903203;
			
			// aapt resource value: 0x7f0300a4
			public const int main_screen_header = 2130903204;
			
			// aapt resource value: 0x7f0300a5
			public const int main_screen_item = 2130903205;
			
			// aapt resource value: 0x7f0300a6
			public const int main_screen_section = 2130903206;
			
			// aapt resource value: 0x7f0300a7
			public const int main_screen_section_header = 2130903207;
			
			// aapt resource value: 0x7f0300a8
			public const int main_screen_simple_text = 2130903208;
			
			// aapt resource value: 0x7f0300a9
			public const int main_screen_special_card = 2130903209;
			
			// aapt resource value: 0x7f0300aa
			public const int main_screen_subsection_card = 2130903210;
			
			// aapt resource value: 0x7f0300ab
			public const int main_screen_subsection_card_wide = 2130903211;
			
			// aapt resource value: 0x7f0300ac
			public const int main_screen_wide_card = 2130903212;
			
			// aapt resource value: 0x7f0300ad
			public const int messagebox_action_button = 2130903213;
			
			// aapt resource value: 0x7f0300ae
			public const int messagebox_action_button_accent = 2130903214;
			
			// aapt resource value: 0x7f0300af
			public const int messagebox_checkbox_element = 2130903215;
			
			// aapt resource value: 0x7f0300b0
			public const int messagebox_choose_item = 2130903216;
			
			// aapt resource value: 0x7f0300b1
			public const int messagebox_edittext_element = 2130903217;
			
			// aapt resource value: 0x7f0300b2
			public const int messagebox_imageview_element = 2130903218;
			
			// aapt resource value: 0x7f0300b3
			public const int messagebox_list_checked_text_item = 2130903219;
			
			// aapt resource value: 0x7f0300b4
			public const int messagebox_list_simple_text_item = 2130903220;
			
			// aapt resource value: 0x7f0300b5
			public const int messagebox_new_points = 2130903221;
			
			// aapt resource value: 0x7f0300b6
			public const int messagebox_progress_element = 2130903222;
			
			// aapt resource value: 0x7f0300b7
			public const int messagebox_ratingbar_element = 2130903223;
			
			// aapt resource value: 0x7f0300b8
			public const int messagebox_select_city_title = 2130903224;
			
			// aapt resource value: 0x7f0300b9
			public const int messagebox_social_network_post = 2130903225;
			
			// aapt resource value: 0x7f0300ba
			public const int messagebox_textview_element = 2130903226;
			
			// aapt resource value: 0x7f0300bb
			public const int messagebox_web_view = 2130903227;
			
			// aapt resource value: 0x7f0300bc
			public const int messagebox_webview_element = 2130903228;
			
			// aapt resource value: 0x7f0300bd
			public const int messasgebox_single_choice_element = 2130903229;
			
			// aapt resource value: 0x7f0300be
			public const int messenger_button_send_blue_large = 2130903230;
			
			// aapt resource value: 0x7f0300bf
			public const int messenger_button_send_blue_round = 2130903231;
			
			// aapt resource value: 0x7f0300c0
			public const int messenger_button_send_blue_small = 2130903232;
			
			// aapt resource value: 0x7f0300c1
			public const int messenger_button_send_white_large = 2130903233;
			
			// aapt resource value: 0x7f0300c2
			public const int messenger_button_send_white_round = 2130903234;
			
			// aapt resource value: 0x7f0300c3
			public const int messenger_button_send_white_small = 2130903235;
			
			// aapt resource value: 0x7f0300c4
			public const int multibrand_list_item = 2130903236;
			
			// aapt resource value: 0x7f0300c5
			public const int multicode_cart_item = 2130903237;
			
			// aapt resource value: 0x7f0300c6
			public const int my_list_item_single_choice = 2130903238;
			
			// aapt resource value: 0x7f0300c7
			public const int navigation_buttons = 2130903239;
			
			// aapt resource value: 0x7f0300c8
			public const int navigation_drawer = 2130903240;
			
			// aapt resource value: 0x7f0300c9
			public const int navigation_drawer_row = 2130903241;
			
			// aapt resource value: 0x7f0300ca
			public const int notification_media_action = 2130903242;
			
			// aapt resource value: 0x7f0300cb
			public const int notification_media_cancel_action = 2130903243;
			
			// aapt resource value: 0x7f0300cc
			public const int notification_template_big_media = 2130903244;
			
			// aapt resource value: 0x7f0300cd
			public const int notification_template_big_media_narrow = 2130903245;
			
			// aapt resource value: 0x7f0300ce
			public const int notification_template_lines = 2130903246;
			
			// aapt resource value: 0x7f0300cf
			public const int notification_template_media = 2130903247;
			
			// aapt resource value: 0x7f0300d0
			public const int notification_template_part_chronometer = 2130903248;
			
			// aapt resource value: 0x7f0300d1
			public const int notification_template_part_time = 2130903249;
			
			// aapt resource value: 0x7f0300d2
			public const int outlets_map = 2130903250;
			
			// aapt resource value: 0x7f0300d3
			public const int payment_cards_list_item = 2130903251;
			
			// aapt resource value: 0x7f0300d4
			public const int payment_cards_other_card = 2130903252;
			
			// aapt resource value: 0x7f0300d5
			public const int payment_web_view = 2130903253;
			
			// aapt resource value: 0x7f0300d6
			public const int questions_list_item = 2130903254;
			
			// aapt resource value: 0x7f0300d7
			public const int restore_account_fragment = 2130903255;
			
			// aapt resource value: 0x7f0300d8
			public const int select_dialog_item_material = 2130903256;
			
			// aapt resource value: 0x7f0300d9
			public const int select_dialog_multichoice_material = 2130903257;
			
			// aapt resource value: 0x7f0300da
			public const int select_dialog_singlechoice_material = 2130903258;
			
			// aapt resource value: 0x7f0300db
			public const int show_qr_fragment = 2130903259;
			
			// aapt resource value: 0x7f0300dc
			public const int single_hint = 2130903260;
			
			// aapt resource value: 0x7f0300dd
			public const int slideshow_layout = 2130903261;
			
			// aapt resource value: 0x7f0300de
			public const int stripeviewlayout = 2130903262;
			
			// aapt resource value: 0x7f0300df
			public const int support_simple_spinner_dropdown_item = 2130903263;
			
			// aapt resource value: 0x7f0300e0
			public const int top_map_icon = 2130903264;
			
			// aapt resource value: 0x7f0300e1
			public const int top_points_main = 2130903265;
			
			// aapt resource value: 0x7f0300e2
			public const int view_horizontal_line = 2130903266;
			
			// aapt resource value: 0x7f0300e3
			public const int zxingscanneractivitylayout = 2130903267;
			
			// aapt resource value: 0x7f0300e4
			public const int zxingscannerfragmentlayout = 2130903268;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f0e0000
			public const int menu_new = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int search_menu = 2131623937;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public class Raw {
			
			// aapt resource value: 0x7f050000
			public const int gtm_analytics = 2131034112;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f070086
			public const int ApplicationName = 2131165318;
			
			// aapt resource value: 0x7f070087
			public const int Hello = 2131165319;
			
			// aapt resource value: 0x7f07008f
			public const int TagForAddRemoveControlView = 2131165327;
			
			// aapt resource value: 0x7f070089
			public const int TagForCardId = 2131165321;
			
			// aapt resource value: 0x7f070091
			public const int TagForCheckboxView = 2131165329;
			
			// aapt resource value: 0x7f07008d
			public const int TagForElementId = 2131165325;
			
			// aapt resource value: 0x7f07008e
			public const int TagForElementType = 2131165326;
			
			// aapt resource value: 0x7f070090
			public const int TagForOrderCountTextView = 2131165328;
			
			// aapt resource value: 0x7f07008b
			public const int TagForQuestionId = 2131165323;
			
			// aapt resource value: 0x7f07008a
			public const int TagForQuestionType = 2131165322;
			
			// aapt resource value: 0x7f070088
			public const int TagForViewRefs = 2131165320;
			
			// aapt resource value: 0x7f070015
			public const int abc_action_bar_home_description = 2131165205;
			
			// aapt resource value: 0x7f070016
			public const int abc_action_bar_home_description_format = 2131165206;
			
			// aapt resource value: 0x7f070017
			public const int abc_action_bar_home_subtitle_description_format = 2131165207;
			
			// aapt resource value: 0x7f070018
			public const int abc_action_bar_up_description = 2131165208;
			
			// aapt resource value: 0x7f070019
			public const int abc_action_menu_overflow_description = 2131165209;
			
			// aapt resource value: 0x7f07001a
			public const int abc_action_mode_done = 2131165210;
			
			// aapt resource value: 0x7f07001b
			public const int abc_activity_chooser_view_see_all = 2131165211;
			
			// aapt resource value: 0x7f07001c
			public const int abc_activitychooserview_choose_application = 2131165212;
			
			// aapt resource value: 0x7f07001d
			public const int abc_capital_off = 2131165213;
			
			// aapt resource value: 0x7f07001e
			public const int abc_capital_on = 2131165214;
			
			// aapt resource value: 0x7f07001f
			public const int abc_search_hint = 2131165215;
			
			// aapt resource value: 0x7f070020
			public const int abc_searchview_description_clear = 2131165216;
			
			// aapt resource value: 0x7f070021
			public const int abc_searchview_description_query = 2131165217;
			
			// aapt resource value: 0x7f070022
			public const int abc_searchview_description_search = 2131165218;
			
			// aapt resource value: 0x7f070023
			public const int abc_searchview_description_submit = 2131165219;
			
			// aapt resource value: 0x7f070024
			public const int abc_searchview_description_voice = 2131165220;
			
			// aapt resource value: 0x7f070025
			public const int abc_shareactionprovider_share_with = 2131165221;
			
			// aapt resource value: 0x7f070026
			public const int abc_shareactionprovider_share_with_application = 2131165222;
			
			// aapt resource value: 0x7f070027
			public const int abc_toolbar_collapse_description = 2131165223;
			
			// aapt resource value: 0x7f07008c
			public const int app_id = 2131165324;
			
			// aapt resource value: 0x7f070097
			public const int app_name = 2131165335;
			
			// aapt resource value: 0x7f070029
			public const int appbar_scrolling_view_behavior = 2131165225;
			
			// aapt resource value: 0x7f070093
			public const int button_more_coupons = 2131165331;
			
			// aapt resource value: 0x7f07002a
			public const int character_counter_pattern = 2131165226;
			
			// aapt resource value: 0x7f07002b
			public const int com_facebook_device_auth_instructions = 2131165227;
			
			// aapt resource value: 0x7f07002c
			public const int com_facebook_image_download_unknown_error = 2131165228;
			
			// aapt resource value: 0x7f07002d
			public const int com_facebook_internet_permission_error_message = 2131165229;
			
			// aapt resource value: 0x7f07002e
			public const int com_facebook_internet_permission_error_title = 2131165230;
			
			// aapt resource value: 0x7f07002f
			public const int com_facebook_like_button_liked = 2131165231;
			
			// aapt resource value: 0x7f070030
			public const int com_facebook_like_button_not_liked = 2131165232;
			
			// aapt resource value: 0x7f070031
			public const int com_facebook_loading = 2131165233;
			
			// aapt resource value: 0x7f070032
			public const int com_facebook_loginview_cancel_action = 2131165234;
			
			// aapt resource value: 0x7f070033
			public const int com_facebook_loginview_log_in_button = 2131165235;
			
			// aapt resource value: 0x7f070034
			public const int com_facebook_loginview_log_in_button_long = 2131165236;
			
			// aapt resource value: 0x7f070035
			public const int com_facebook_loginview_log_out_action = 2131165237;
			
			// aapt resource value: 0x7f070036
			public const int com_facebook_loginview_log_out_button = 2131165238;
			
			// aapt resource value: 0x7f070037
			public const int com_facebook_loginview_logged_in_as = 2131165239;
			
			// aapt resource value: 0x7f070038
			public const int com_facebook_loginview_logged_in_using_facebook = 2131165240;
			
			// aapt resource value: 0x7f070039
			public const int com_facebook_send_button_text = 2131165241;
			
			// aapt resource value: 0x7f07003a
			public const int com_facebook_share_button_text = 2131165242;
			
			// aapt resource value: 0x7f07003b
			public const int com_facebook_tooltip_default = 2131165243;
			
			// aapt resource value: 0x7f070002
			public const int common_google_play_services_enable_button = 2131165186;
			
			// aapt resource value: 0x7f070003
			public const int common_google_play_services_enable_text = 2131165187;
			
			// aapt resource value: 0x7f070004
			public const int common_google_play_services_enable_title = 2131165188;
			
			// aapt resource value: 0x7f070005
			public const int common_google_play_services_install_button = 2131165189;
			
			// aapt resource value: 0x7f070006
			public const int common_google_play_services_install_text_phone = 2131165190;
			
			// aapt resource value: 0x7f070007
			public const int common_google_play_services_install_text_tablet = 2131165191;
			
			// aapt resource value: 0x7f070008
			public const int common_google_play_services_install_title = 2131165192;
			
			// aapt resource value: 0x7f070009
			public const int common_google_play_services_notification_ticker = 2131165193;
			
			// aapt resource value: 0x7f070001
			public const int common_google_play_services_unknown_issue = 2131165185;
			
			// aapt resource value: 0x7f07000a
			public const int common_google_play_services_unsupported_text = 2131165194;
			
			// aapt resource value: 0x7f07000b
			public const int common_google_play_services_unsupported_title = 2131165195;
			
			// aapt resource value: 0x7f07000c
			public const int common_google_play_services_update_button = 2131165196;
			
			// aapt resource value: 0x7f07000d
			public const int common_google_play_services_update_text = 2131165197;
			
			// aapt resource value: 0x7f07000e
			public const int common_google_play_services_update_title = 2131165198;
			
			// aapt resource value: 0x7f07000f
			public const int common_google_play_services_updating_text = 2131165199;
			
			// aapt resource value: 0x7f070010
			public const int common_google_play_services_updating_title = 2131165200;
			
			// aapt resource value: 0x7f070011
			public const int common_google_play_services_wear_update_text = 2131165201;
			
			// aapt resource value: 0x7f070012
			public const int common_open_on_phone = 2131165202;
			
			// aapt resource value: 0x7f070013
			public const int common_signin_button_text = 2131165203;
			
			// aapt resource value: 0x7f070014
			public const int common_signin_button_text_long = 2131165204;
			
			// aapt resource value: 0x7f070095
			public const int drawer_close = 2131165333;
			
			// aapt resource value: 0x7f070094
			public const int drawer_open = 2131165332;
			
			// aapt resource value: 0x7f070098
			public const int facebook_app_name = 2131165336;
			
			// aapt resource value: 0x7f070096
			public const int fl_copyright = 2131165334;
			
			// aapt resource value: 0x7f070085
			public const int ga_trackingId = 2131165317;
			
			// aapt resource value: 0x7f07003e
			public const int hockeyapp_crash_dialog_app_name_fallback = 2131165246;
			
			// aapt resource value: 0x7f07003f
			public const int hockeyapp_crash_dialog_message = 2131165247;
			
			// aapt resource value: 0x7f070040
			public const int hockeyapp_crash_dialog_negative_button = 2131165248;
			
			// aapt resource value: 0x7f070041
			public const int hockeyapp_crash_dialog_neutral_button = 2131165249;
			
			// aapt resource value: 0x7f070042
			public const int hockeyapp_crash_dialog_positive_button = 2131165250;
			
			// aapt resource value: 0x7f070043
			public const int hockeyapp_crash_dialog_title = 2131165251;
			
			// aapt resource value: 0x7f070044
			public const int hockeyapp_dialog_error_message = 2131165252;
			
			// aapt resource value: 0x7f070045
			public const int hockeyapp_dialog_error_title = 2131165253;
			
			// aapt resource value: 0x7f070046
			public const int hockeyapp_dialog_negative_button = 2131165254;
			
			// aapt resource value: 0x7f070047
			public const int hockeyapp_dialog_positive_button = 2131165255;
			
			// aapt resource value: 0x7f070048
			public const int hockeyapp_download_failed_dialog_message = 2131165256;
			
			// aapt resource value: 0x7f070049
			public const int hockeyapp_download_failed_dialog_negative_button = 2131165257;
			
			// aapt resource value: 0x7f07004a
			public const int hockeyapp_download_failed_dialog_positive_button = 2131165258;
			
			// aapt resource value: 0x7f07004b
			public const int hockeyapp_download_failed_dialog_title = 2131165259;
			
			// aapt resource value: 0x7f07004c
			public const int hockeyapp_error_no_network_message = 2131165260;
			
			// aapt resource value: 0x7f07004d
			public const int hockeyapp_expiry_info_text = 2131165261;
			
			// aapt resource value: 0x7f07004e
			public const int hockeyapp_expiry_info_title = 2131165262;
			
			// aapt resource value: 0x7f07004f
			public const int hockeyapp_feedback_attach_file = 2131165263;
			
			// aapt resource value: 0x7f070050
			public const int hockeyapp_feedback_attach_picture = 2131165264;
			
			// aapt resource value: 0x7f070051
			public const int hockeyapp_feedback_attachment_button_text = 2131165265;
			
			// aapt resource value: 0x7f070052
			public const int hockeyapp_feedback_attachment_error = 2131165266;
			
			// aapt resource value: 0x7f070053
			public const int hockeyapp_feedback_attachment_loading = 2131165267;
			
			// aapt resource value: 0x7f070054
			public const int hockeyapp_feedback_email_hint = 2131165268;
			
			// aapt resource value: 0x7f070055
			public const int hockeyapp_feedback_failed_text = 2131165269;
			
			// aapt resource value: 0x7f070056
			public const int hockeyapp_feedback_failed_title = 2131165270;
			
			// aapt resource value: 0x7f070057
			public const int hockeyapp_feedback_fetching_feedback_text = 2131165271;
			
			// aapt resource value: 0x7f070058
			public const int hockeyapp_feedback_generic_error = 2131165272;
			
			// aapt resource value: 0x7f070059
			public const int hockeyapp_feedback_last_updated_text = 2131165273;
			
			// aapt resource value: 0x7f07005a
			public const int hockeyapp_feedback_max_attachments_allowed = 2131165274;
			
			// aapt resource value: 0x7f07005b
			public const int hockeyapp_feedback_message_hint = 2131165275;
			
			// aapt resource value: 0x7f07005c
			public const int hockeyapp_feedback_name_hint = 2131165276;
			
			// aapt resource value: 0x7f07005d
			public const int hockeyapp_feedback_refresh_button_text = 2131165277;
			
			// aapt resource value: 0x7f07005e
			public const int hockeyapp_feedback_response_button_text = 2131165278;
			
			// aapt resource value: 0x7f07005f
			public const int hockeyapp_feedback_select_file = 2131165279;
			
			// aapt resource value: 0x7f070060
			public const int hockeyapp_feedback_select_picture = 2131165280;
			
			// aapt resource value: 0x7f070061
			public const int hockeyapp_feedback_send_button_text = 2131165281;
			
			// aapt resource value: 0x7f070062
			public const int hockeyapp_feedback_send_generic_error = 2131165282;
			
			// aapt resource value: 0x7f070063
			public const int hockeyapp_feedback_send_network_error = 2131165283;
			
			// aapt resource value: 0x7f070064
			public const int hockeyapp_feedback_sending_feedback_text = 2131165284;
			
			// aapt resource value: 0x7f070065
			public const int hockeyapp_feedback_subject_hint = 2131165285;
			
			// aapt resource value: 0x7f070066
			public const int hockeyapp_feedback_title = 2131165286;
			
			// aapt resource value: 0x7f070067
			public const int hockeyapp_feedback_validate_email_empty = 2131165287;
			
			// aapt resource value: 0x7f070068
			public const int hockeyapp_feedback_validate_email_error = 2131165288;
			
			// aapt resource value: 0x7f070069
			public const int hockeyapp_feedback_validate_name_error = 2131165289;
			
			// aapt resource value: 0x7f07006a
			public const int hockeyapp_feedback_validate_subject_error = 2131165290;
			
			// aapt resource value: 0x7f07006b
			public const int hockeyapp_feedback_validate_text_error = 2131165291;
			
			// aapt resource value: 0x7f07006c
			public const int hockeyapp_login_email_hint = 2131165292;
			
			// aapt resource value: 0x7f07006d
			public const int hockeyapp_login_headline_text = 2131165293;
			
			// aapt resource value: 0x7f07006e
			public const int hockeyapp_login_headline_text_email_only = 2131165294;
			
			// aapt resource value: 0x7f07006f
			public const int hockeyapp_login_login_button_text = 2131165295;
			
			// aapt resource value: 0x7f070070
			public const int hockeyapp_login_missing_credentials_toast = 2131165296;
			
			// aapt resource value: 0x7f070071
			public const int hockeyapp_login_password_hint = 2131165297;
			
			// aapt resource value: 0x7f070072
			public const int hockeyapp_paint_dialog_message = 2131165298;
			
			// aapt resource value: 0x7f070073
			public const int hockeyapp_paint_dialog_negative_button = 2131165299;
			
			// aapt resource value: 0x7f070074
			public const int hockeyapp_paint_dialog_neutral_button = 2131165300;
			
			// aapt resource value: 0x7f070075
			public const int hockeyapp_paint_dialog_positive_button = 2131165301;
			
			// aapt resource value: 0x7f070076
			public const int hockeyapp_paint_indicator_toast = 2131165302;
			
			// aapt resource value: 0x7f070077
			public const int hockeyapp_paint_menu_clear = 2131165303;
			
			// aapt resource value: 0x7f070078
			public const int hockeyapp_paint_menu_save = 2131165304;
			
			// aapt resource value: 0x7f070079
			public const int hockeyapp_paint_menu_undo = 2131165305;
			
			// aapt resource value: 0x7f07007a
			public const int hockeyapp_permission_dialog_negative_button = 2131165306;
			
			// aapt resource value: 0x7f07007b
			public const int hockeyapp_permission_dialog_positive_button = 2131165307;
			
			// aapt resource value: 0x7f07007c
			public const int hockeyapp_permission_update_message = 2131165308;
			
			// aapt resource value: 0x7f07007d
			public const int hockeyapp_permission_update_title = 2131165309;
			
			// aapt resource value: 0x7f07007e
			public const int hockeyapp_update_button = 2131165310;
			
			// aapt resource value: 0x7f07007f
			public const int hockeyapp_update_dialog_message = 2131165311;
			
			// aapt resource value: 0x7f070080
			public const int hockeyapp_update_dialog_negative_button = 2131165312;
			
			// aapt resource value: 0x7f070081
			public const int hockeyapp_update_dialog_positive_button = 2131165313;
			
			// aapt resource value: 0x7f070082
			public const int hockeyapp_update_dialog_title = 2131165314;
			
			// aapt resource value: 0x7f070083
			public const int hockeyapp_update_mandatory_toast = 2131165315;
			
			// aapt resource value: 0x7f070084
			public const int hockeyapp_update_version_details_label = 2131165316;
			
			// aapt resource value: 0x7f07003d
			public const int library_name = 2131165245;
			
			// aapt resource value: 0x7f070099
			public const int lorem_ipsum = 2131165337;
			
			// aapt resource value: 0x7f07003c
			public const int messenger_send_button_text = 2131165244;
			
			// aapt resource value: 0x7f070092
			public const int settings_screen_title = 2131165330;
			
			// aapt resource value: 0x7f070028
			public const int status_bar_notification_info_overflow = 2131165224;
			
			// aapt resource value: 0x7f070000
			public const int wallet_buy_button_place_holder = 2131165184;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
