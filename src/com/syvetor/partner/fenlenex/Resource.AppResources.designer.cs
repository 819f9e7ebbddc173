#pragma warning disable 1591

namespace com.syvetor.partner.fenlenex {

	public partial class Resource {
		
		public partial class Animation {
			
			// aapt resource value: 0x7f040000
			public const int vibrationAnimation = 2130968576;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Color {
			
			// aapt resource value: 0x7f0600d5
			public const int black_lp = 2131099861;
			
			// aapt resource value: 0x7f0600d6
			public const int BlackSky = 2131099862;
			
			// aapt resource value: 0x7f0600d7
			public const int coupon_list_bg_lp = 2131099863;
			
			// aapt resource value: 0x7f0600d8
			public const int CreamWhite = 2131099864;
			
			// aapt resource value: 0x7f0600d9
			public const int CSToolbarSectionNormal = 2131099865;
			
			// aapt resource value: 0x7f0600da
			public const int edit_text_hint_color = 2131099866;
			
			// aapt resource value: 0x7f0600db
			public const int lp_dark_blue_purple = 2131099867;
			
			// aapt resource value: 0x7f0600dc
			public const int lp_light_text = 2131099868;
			
			// aapt resource value: 0x7f0600dd
			public const int lp_modifier_group_background_selected = 2131099869;
			
			// aapt resource value: 0x7f0600de
			public const int main_color = 2131099870;
			
			// aapt resource value: 0x7f0600df
			public const int motion_action_navigation_button_unselected_color = 2131099871;
			
			// aapt resource value: 0x7f0600e0
			public const int reward_text = 2131099872;
		}
		
		public partial class Dimension {
			
			// aapt resource value: 0x7f0a00bb
			public const int activity_padding = 2131361979;
			
			// aapt resource value: 0x7f0a00bc
			public const int add_item_left_padding = 2131361980;
			
			// aapt resource value: 0x7f0a00bd
			public const int arrow_offset_top = 2131361981;
			
			// aapt resource value: 0x7f0a00be
			public const int bottom_button_size = 2131361982;
			
			// aapt resource value: 0x7f0a00bf
			public const int code_font_size = 2131361983;
			
			// aapt resource value: 0x7f0a00c0
			public const int collapsed_arrow_margin = 2131361984;
			
			// aapt resource value: 0x7f0a00c1
			public const int default_px_margin = 2131361985;
			
			// aapt resource value: 0x7f0a00c2
			public const int gridview_picisonly_size = 2131361986;
			
			// aapt resource value: 0x7f0a00c3
			public const int MainScreenListTopOffset = 2131361987;
			
			// aapt resource value: 0x7f0a00c4
			public const int map_padding = 2131361988;
			
			// aapt resource value: 0x7f0a00c5
			public const int menu_category_img_horizontal_margin = 2131361989;
		}
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int bg_content = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int bg_content_bottom = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int button_other_share = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int button_send_sms = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int button_social_facebook = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int button_social_ok = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int button_social_twitter = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int button_social_vk = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int close__6_ = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int drawable_common_sheet_small_tile = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int full_section_card_bg = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int ic_ = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int ic_arrow_back = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int image_map_icon = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int Maestro_v1 = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int MasterCard_v1 = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int nav_shadow_white = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int pushnotification = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int reseg_icon = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int Visa_v1 = 2130837523;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f0b0352
			public const int account_text_title = 2131428178;
			
			// aapt resource value: 0x7f0b0353
			public const int actionButton = 2131428179;
			
			// aapt resource value: 0x7f0b0354
			public const int addedLayout = 2131428180;
			
			// aapt resource value: 0x7f0b0355
			public const int addedText = 2131428181;
			
			// aapt resource value: 0x7f0b0356
			public const int address_exclamatory = 2131428182;
			
			// aapt resource value: 0x7f0b0357
			public const int addressHeader = 2131428183;
			
			// aapt resource value: 0x7f0b0358
			public const int bageBox = 2131428184;
			
			// aapt resource value: 0x7f0b0359
			public const int BankCardText = 2131428185;
			
			// aapt resource value: 0x7f0b035a
			public const int BankCardTextConflictMode = 2131428186;
			
			// aapt resource value: 0x7f0b035b
			public const int billElement = 2131428187;
			
			// aapt resource value: 0x7f0b035c
			public const int bottom_button = 2131428188;
			
			// aapt resource value: 0x7f0b035d
			public const int bottom_buttons_bar = 2131428189;
			
			// aapt resource value: 0x7f0b035e
			public const int bottom_control_panel = 2131428190;
			
			// aapt resource value: 0x7f0b035f
			public const int button_back = 2131428191;
			
			// aapt resource value: 0x7f0b0360
			public const int button_description = 2131428192;
			
			// aapt resource value: 0x7f0b0361
			public const int button_icon = 2131428193;
			
			// aapt resource value: 0x7f0b0362
			public const int button_social_network = 2131428194;
			
			// aapt resource value: 0x7f0b0363
			public const int button_title = 2131428195;
			
			// aapt resource value: 0x7f0b0364
			public const int buttonElement = 2131428196;
			
			// aapt resource value: 0x7f0b0365
			public const int canvas = 2131428197;
			
			// aapt resource value: 0x7f0b0366
			public const int card_browser = 2131428198;
			
			// aapt resource value: 0x7f0b0367
			public const int card_digital_code = 2131428199;
			
			// aapt resource value: 0x7f0b0368
			public const int card_order = 2131428200;
			
			// aapt resource value: 0x7f0b0369
			public const int card_part_bottom_digital_container = 2131428201;
			
			// aapt resource value: 0x7f0b036a
			public const int card_part_bottom_qr_code_info_container = 2131428202;
			
			// aapt resource value: 0x7f0b036b
			public const int card_part_bottom_qr_space = 2131428203;
			
			// aapt resource value: 0x7f0b036c
			public const int card_promo_code = 2131428204;
			
			// aapt resource value: 0x7f0b036d
			public const int card_qr_code = 2131428205;
			
			// aapt resource value: 0x7f0b036e
			public const int card_qr_code_text = 2131428206;
			
			// aapt resource value: 0x7f0b036f
			public const int card_tap_area = 2131428207;
			
			// aapt resource value: 0x7f0b0370
			public const int cardCanvas = 2131428208;
			
			// aapt resource value: 0x7f0b0371
			public const int cardImageView = 2131428209;
			
			// aapt resource value: 0x7f0b0372
			public const int cardView = 2131428210;
			
			// aapt resource value: 0x7f0b0373
			public const int CardWithBigIllustrationImageLayout = 2131428211;
			
			// aapt resource value: 0x7f0b0374
			public const int CardWithNoImageLayout = 2131428212;
			
			// aapt resource value: 0x7f0b0375
			public const int CardWithTextImageLayout = 2131428213;
			
			// aapt resource value: 0x7f0b0376
			public const int CardWithTinyIllustrationImageLayout = 2131428214;
			
			// aapt resource value: 0x7f0b0377
			public const int carousel = 2131428215;
			
			// aapt resource value: 0x7f0b0378
			public const int categCount = 2131428216;
			
			// aapt resource value: 0x7f0b0379
			public const int categoryRecycler = 2131428217;
			
			// aapt resource value: 0x7f0b037a
			public const int cbSelect = 2131428218;
			
			// aapt resource value: 0x7f0b037b
			public const int certificateContainer = 2131428219;
			
			// aapt resource value: 0x7f0b037c
			public const int certificateDescription = 2131428220;
			
			// aapt resource value: 0x7f0b037d
			public const int certificateImageView = 2131428221;
			
			// aapt resource value: 0x7f0b037e
			public const int certificateName = 2131428222;
			
			// aapt resource value: 0x7f0b037f
			public const int certificatePrice = 2131428223;
			
			// aapt resource value: 0x7f0b0380
			public const int change_language_image = 2131428224;
			
			// aapt resource value: 0x7f0b0381
			public const int change_language_label = 2131428225;
			
			// aapt resource value: 0x7f0b0382
			public const int change_language_label_button_title = 2131428226;
			
			// aapt resource value: 0x7f0b0383
			public const int change_language_separator = 2131428227;
			
			// aapt resource value: 0x7f0b0384
			public const int change_persistence_fields_butt = 2131428228;
			
			// aapt resource value: 0x7f0b0385
			public const int chbox_checked = 2131428229;
			
			// aapt resource value: 0x7f0b0386
			public const int childSectionCardElement = 2131428230;
			
			// aapt resource value: 0x7f0b0387
			public const int childWideSectionCardElement = 2131428231;
			
			// aapt resource value: 0x7f0b0388
			public const int clear_cache_butt = 2131428232;
			
			// aapt resource value: 0x7f0b0389
			public const int coin = 2131428233;
			
			// aapt resource value: 0x7f0b038a
			public const int coinsText = 2131428234;
			
			// aapt resource value: 0x7f0b038b
			public const int container_questions_and_answers = 2131428235;
			
			// aapt resource value: 0x7f0b038c
			public const int counterText = 2131428236;
			
			// aapt resource value: 0x7f0b038d
			public const int countSelector = 2131428237;
			
			// aapt resource value: 0x7f0b038e
			public const int debug_partner_id_input = 2131428238;
			
			// aapt resource value: 0x7f0b038f
			public const int deliveryImageCard = 2131428239;
			
			// aapt resource value: 0x7f0b0390
			public const int deliveryPhone = 2131428240;
			
			// aapt resource value: 0x7f0b0391
			public const int deliveryPhoneHeader = 2131428241;
			
			// aapt resource value: 0x7f0b0392
			public const int deliveryTextCard = 2131428242;
			
			// aapt resource value: 0x7f0b0393
			public const int description_subscribe_push = 2131428243;
			
			// aapt resource value: 0x7f0b0394
			public const int descriptionText = 2131428244;
			
			// aapt resource value: 0x7f0b0478
			public const int dialog_container = 2131428472;
			
			// aapt resource value: 0x7f0b0479
			public const int dialog_negative_button = 2131428473;
			
			// aapt resource value: 0x7f0b047a
			public const int dialog_positive_button = 2131428474;
			
			// aapt resource value: 0x7f0b047b
			public const int dialog_title = 2131428475;
			
			// aapt resource value: 0x7f0b0395
			public const int digital_code_field_text = 2131428245;
			
			// aapt resource value: 0x7f0b0396
			public const int digital_code_timer_text = 2131428246;
			
			// aapt resource value: 0x7f0b0397
			public const int digital_qr_code_container = 2131428247;
			
			// aapt resource value: 0x7f0b0398
			public const int digital_qr_code_layout = 2131428248;
			
			// aapt resource value: 0x7f0b0399
			public const int digital_validation_code_field_text_view = 2131428249;
			
			// aapt resource value: 0x7f0b039a
			public const int digital_validation_code_text_view = 2131428250;
			
			// aapt resource value: 0x7f0b039b
			public const int digitalOrderingCategoryCard = 2131428251;
			
			// aapt resource value: 0x7f0b039c
			public const int digitalOrderingCategoryDescriptionCard = 2131428252;
			
			// aapt resource value: 0x7f0b039d
			public const int digitalOrderingMenupositionCard = 2131428253;
			
			// aapt resource value: 0x7f0b039e
			public const int do_description = 2131428254;
			
			// aapt resource value: 0x7f0b039f
			public const int do_group_modifier = 2131428255;
			
			// aapt resource value: 0x7f0b03a0
			public const int do_group_modifier_arrow = 2131428256;
			
			// aapt resource value: 0x7f0b03a1
			public const int do_group_modifier_subtitle = 2131428257;
			
			// aapt resource value: 0x7f0b03a2
			public const int do_group_modifier_title = 2131428258;
			
			// aapt resource value: 0x7f0b03a3
			public const int do_group_required = 2131428259;
			
			// aapt resource value: 0x7f0b047c
			public const int do_hint_highlight = 2131428476;
			
			// aapt resource value: 0x7f0b03a4
			public const int do_modifier_header = 2131428260;
			
			// aapt resource value: 0x7f0b03a5
			public const int do_modifier_header_count = 2131428261;
			
			// aapt resource value: 0x7f0b03a6
			public const int do_sync_butt = 2131428262;
			
			// aapt resource value: 0x7f0b03a7
			public const int drawer_label = 2131428263;
			
			// aapt resource value: 0x7f0b03a8
			public const int emptyBin = 2131428264;
			
			// aapt resource value: 0x7f0b03a9
			public const int error_navigation_buttons = 2131428265;
			
			// aapt resource value: 0x7f0b047d
			public const int feedback_rating = 2131428477;
			
			// aapt resource value: 0x7f0b03aa
			public const int feedbackElement = 2131428266;
			
			// aapt resource value: 0x7f0b03ab
			public const int form_checkbox_multiselect_wrapper = 2131428267;
			
			// aapt resource value: 0x7f0b03ac
			public const int form_number_picker_description = 2131428268;
			
			// aapt resource value: 0x7f0b03ad
			public const int form_number_picker_minus = 2131428269;
			
			// aapt resource value: 0x7f0b03ae
			public const int form_number_picker_plus = 2131428270;
			
			// aapt resource value: 0x7f0b03af
			public const int form_number_picker_value = 2131428271;
			
			// aapt resource value: 0x7f0b03b0
			public const int form_select_radio_wrapper = 2131428272;
			
			// aapt resource value: 0x7f0b03b1
			public const int found_outlet_icon = 2131428273;
			
			// aapt resource value: 0x7f0b03b2
			public const int found_outlet_id = 2131428274;
			
			// aapt resource value: 0x7f0b03b3
			public const int found_outlet_name = 2131428275;
			
			// aapt resource value: 0x7f0b03b4
			public const int FullsectionRoot = 2131428276;
			
			// aapt resource value: 0x7f0b03b5
			public const int gloStatus = 2131428277;
			
			// aapt resource value: 0x7f0b03b6
			public const int help_header = 2131428278;
			
			// aapt resource value: 0x7f0b03b7
			public const int help_number_holder = 2131428279;
			
			// aapt resource value: 0x7f0b03b8
			public const int help_value = 2131428280;
			
			// aapt resource value: 0x7f0b03b9
			public const int iconText = 2131428281;
			
			// aapt resource value: 0x7f0b03ba
			public const int imageView3 = 2131428282;
			
			// aapt resource value: 0x7f0b03bb
			public const int infoScreenContactRowIcon = 2131428283;
			
			// aapt resource value: 0x7f0b03bc
			public const int infoScreenContactRowInfo = 2131428284;
			
			// aapt resource value: 0x7f0b03bd
			public const int infoScreenContactsContainer = 2131428285;
			
			// aapt resource value: 0x7f0b03be
			public const int infoScreenMapPlaceholder = 2131428286;
			
			// aapt resource value: 0x7f0b03bf
			public const int infoScreenPartnerLogo = 2131428287;
			
			// aapt resource value: 0x7f0b03c0
			public const int infoScreenPartnerName = 2131428288;
			
			// aapt resource value: 0x7f0b03c1
			public const int infoScreenPosContainer = 2131428289;
			
			// aapt resource value: 0x7f0b03c2
			public const int infoScreenPosText = 2131428290;
			
			// aapt resource value: 0x7f0b03c3
			public const int infoScreenSocialContainer = 2131428291;
			
			// aapt resource value: 0x7f0b03c4
			public const int infoScreenTextAboutAddress = 2131428292;
			
			// aapt resource value: 0x7f0b03c5
			public const int infoScreenTextAboutApp = 2131428293;
			
			// aapt resource value: 0x7f0b03c6
			public const int infoScreenTextAboutLpApp = 2131428294;
			
			// aapt resource value: 0x7f0b03c7
			public const int infoScreenTextAboutPartner = 2131428295;
			
			// aapt resource value: 0x7f0b03c8
			public const int invite_friend_qr_code_image = 2131428296;
			
			// aapt resource value: 0x7f0b03c9
			public const int invite_friend_screen_main_text = 2131428297;
			
			// aapt resource value: 0x7f0b03ca
			public const int invite_friend_screen_top_text = 2131428298;
			
			// aapt resource value: 0x7f0b03cb
			public const int inviteFriendBonusDescription = 2131428299;
			
			// aapt resource value: 0x7f0b03cc
			public const int inviteFriendBonusesList = 2131428300;
			
			// aapt resource value: 0x7f0b03cd
			public const int inviteFriendBonusPoints = 2131428301;
			
			// aapt resource value: 0x7f0b03ce
			public const int inviteFriendBonusPointsContainer = 2131428302;
			
			// aapt resource value: 0x7f0b03cf
			public const int inviteFriendBonusPointsText = 2131428303;
			
			// aapt resource value: 0x7f0b03d0
			public const int inviteFriendFirstScreenButton = 2131428304;
			
			// aapt resource value: 0x7f0b03d1
			public const int inviteFriendFirstScreenTitle = 2131428305;
			
			// aapt resource value: 0x7f0b03d2
			public const int inviteFriendHeaderImage = 2131428306;
			
			// aapt resource value: 0x7f0b03d3
			public const int ItemCoins = 2131428307;
			
			// aapt resource value: 0x7f0b03d4
			public const int ItemComment = 2131428308;
			
			// aapt resource value: 0x7f0b03d5
			public const int ItemCount = 2131428309;
			
			// aapt resource value: 0x7f0b03d6
			public const int ItemKey = 2131428310;
			
			// aapt resource value: 0x7f0b03d7
			public const int ItemName = 2131428311;
			
			// aapt resource value: 0x7f0b03d8
			public const int ItemPrice = 2131428312;
			
			// aapt resource value: 0x7f0b03d9
			public const int items = 2131428313;
			
			// aapt resource value: 0x7f0b03da
			public const int itemsList = 2131428314;
			
			// aapt resource value: 0x7f0b03db
			public const int ItemTypeKey = 2131428315;
			
			// aapt resource value: 0x7f0b03dc
			public const int like_view = 2131428316;
			
			// aapt resource value: 0x7f0b03dd
			public const int list = 2131428317;
			
			// aapt resource value: 0x7f0b03de
			public const int listitem_answer_title = 2131428318;
			
			// aapt resource value: 0x7f0b03df
			public const int locations_drawer_layout = 2131428319;
			
			// aapt resource value: 0x7f0b03e0
			public const int main_bottom_line = 2131428320;
			
			// aapt resource value: 0x7f0b03e1
			public const int main_card_multicode_layout = 2131428321;
			
			// aapt resource value: 0x7f0b03e2
			public const int main_line = 2131428322;
			
			// aapt resource value: 0x7f0b03e3
			public const int MainScreenShowHelpCard = 2131428323;
			
			// aapt resource value: 0x7f0b03e4
			public const int map_card_address_layout = 2131428324;
			
			// aapt resource value: 0x7f0b03e5
			public const int map_card_icon_address = 2131428325;
			
			// aapt resource value: 0x7f0b03e6
			public const int map_card_icon_metro_stations = 2131428326;
			
			// aapt resource value: 0x7f0b03e7
			public const int map_card_icon_phones = 2131428327;
			
			// aapt resource value: 0x7f0b03e8
			public const int map_card_icon_time = 2131428328;
			
			// aapt resource value: 0x7f0b03e9
			public const int map_card_metro_stations_view = 2131428329;
			
			// aapt resource value: 0x7f0b03ea
			public const int map_card_phones_view = 2131428330;
			
			// aapt resource value: 0x7f0b03eb
			public const int map_card_text_address = 2131428331;
			
			// aapt resource value: 0x7f0b03ec
			public const int map_card_text_metro_stations = 2131428332;
			
			// aapt resource value: 0x7f0b03ed
			public const int map_card_text_phones = 2131428333;
			
			// aapt resource value: 0x7f0b03ee
			public const int map_card_text_time = 2131428334;
			
			// aapt resource value: 0x7f0b03ef
			public const int map_card_text_title = 2131428335;
			
			// aapt resource value: 0x7f0b03f0
			public const int map_card_time_view = 2131428336;
			
			// aapt resource value: 0x7f0b03f1
			public const int map_fragment_layout = 2131428337;
			
			// aapt resource value: 0x7f0b047e
			public const int menu_debug = 2131428478;
			
			// aapt resource value: 0x7f0b047f
			public const int menu_info = 2131428479;
			
			// aapt resource value: 0x7f0b0480
			public const int menu_settings = 2131428480;
			
			// aapt resource value: 0x7f0b0481
			public const int menu_techsupport = 2131428481;
			
			// aapt resource value: 0x7f0b03f2
			public const int menuItemCard = 2131428338;
			
			// aapt resource value: 0x7f0b03f3
			public const int menuItemTagOnImageText = 2131428339;
			
			// aapt resource value: 0x7f0b03f4
			public const int messageView = 2131428340;
			
			// aapt resource value: 0x7f0b03f5
			public const int moneyText = 2131428341;
			
			// aapt resource value: 0x7f0b03f6
			public const int multi_brand_list_container = 2131428342;
			
			// aapt resource value: 0x7f0b03f7
			public const int multichoice_additional_text = 2131428343;
			
			// aapt resource value: 0x7f0b03f8
			public const int multicode_card_title = 2131428344;
			
			// aapt resource value: 0x7f0b03f9
			public const int name = 2131428345;
			
			// aapt resource value: 0x7f0b03fa
			public const int nav_buttons_view = 2131428346;
			
			// aapt resource value: 0x7f0b0482
			public const int navigation_button_left = 2131428482;
			
			// aapt resource value: 0x7f0b0483
			public const int navigation_button_right = 2131428483;
			
			// aapt resource value: 0x7f0b0484
			public const int navigation_button_single = 2131428484;
			
			// aapt resource value: 0x7f0b03fb
			public const int navigation_buttons_line = 2131428347;
			
			// aapt resource value: 0x7f0b0485
			public const int navigation_row_icon = 2131428485;
			
			// aapt resource value: 0x7f0b0486
			public const int navigation_row_title = 2131428486;
			
			// aapt resource value: 0x7f0b03fc
			public const int networks_box1 = 2131428348;
			
			// aapt resource value: 0x7f0b03fd
			public const int networks_box2 = 2131428349;
			
			// aapt resource value: 0x7f0b03fe
			public const int on_map_card = 2131428350;
			
			// aapt resource value: 0x7f0b03ff
			public const int order_address_value = 2131428351;
			
			// aapt resource value: 0x7f0b0400
			public const int order_status_message = 2131428352;
			
			// aapt resource value: 0x7f0b0401
			public const int order_status_message_collapsing_layout = 2131428353;
			
			// aapt resource value: 0x7f0b0402
			public const int order_status_mfirst_value = 2131428354;
			
			// aapt resource value: 0x7f0b0403
			public const int order_status_msecond_header = 2131428355;
			
			// aapt resource value: 0x7f0b0404
			public const int order_status_mtable_header = 2131428356;
			
			// aapt resource value: 0x7f0b0405
			public const int order_status_mtable_number = 2131428357;
			
			// aapt resource value: 0x7f0b0406
			public const int orderCoins = 2131428358;
			
			// aapt resource value: 0x7f0b0407
			public const int OrderNumber = 2131428359;
			
			// aapt resource value: 0x7f0b0408
			public const int orderNumberText = 2131428360;
			
			// aapt resource value: 0x7f0b0409
			public const int OrderStatus = 2131428361;
			
			// aapt resource value: 0x7f0b040a
			public const int orderStatusCardElement = 2131428362;
			
			// aapt resource value: 0x7f0b040b
			public const int orderStatusText = 2131428363;
			
			// aapt resource value: 0x7f0b040c
			public const int orderTotal = 2131428364;
			
			// aapt resource value: 0x7f0b040d
			public const int orderTotalHeader = 2131428365;
			
			// aapt resource value: 0x7f0b040e
			public const int payingCardTitleText = 2131428366;
			
			// aapt resource value: 0x7f0b040f
			public const int PeopleCounterLayout = 2131428367;
			
			// aapt resource value: 0x7f0b0410
			public const int points_show = 2131428368;
			
			// aapt resource value: 0x7f0b0411
			public const int position_index = 2131428369;
			
			// aapt resource value: 0x7f0b0412
			public const int PosOnMapCardLayout = 2131428370;
			
			// aapt resource value: 0x7f0b0413
			public const int present_points_count_container = 2131428371;
			
			// aapt resource value: 0x7f0b0414
			public const int present_price_tag = 2131428372;
			
			// aapt resource value: 0x7f0b0415
			public const int presents_free_space = 2131428373;
			
			// aapt resource value: 0x7f0b0416
			public const int presents_points_count = 2131428374;
			
			// aapt resource value: 0x7f0b0417
			public const int presents_texts = 2131428375;
			
			// aapt resource value: 0x7f0b0418
			public const int presents_view_text1 = 2131428376;
			
			// aapt resource value: 0x7f0b0419
			public const int presents_view_text2 = 2131428377;
			
			// aapt resource value: 0x7f0b041a
			public const int press_to_continue = 2131428378;
			
			// aapt resource value: 0x7f0b041b
			public const int previewImage = 2131428379;
			
			// aapt resource value: 0x7f0b041c
			public const int previewText = 2131428380;
			
			// aapt resource value: 0x7f0b041d
			public const int price_show = 2131428381;
			
			// aapt resource value: 0x7f0b041e
			public const int priceText = 2131428382;
			
			// aapt resource value: 0x7f0b041f
			public const int profile_edit_personal_info_image = 2131428383;
			
			// aapt resource value: 0x7f0b0420
			public const int profile_edit_personal_info_label = 2131428384;
			
			// aapt resource value: 0x7f0b0421
			public const int profile_edit_personal_info_label_button_title = 2131428385;
			
			// aapt resource value: 0x7f0b0422
			public const int profile_edit_personal_info_separator = 2131428386;
			
			// aapt resource value: 0x7f0b0423
			public const int progressBar = 2131428387;
			
			// aapt resource value: 0x7f0b0424
			public const int promo_code = 2131428388;
			
			// aapt resource value: 0x7f0b0425
			public const int promo_code_title = 2131428389;
			
			// aapt resource value: 0x7f0b0426
			public const int qr_code_container = 2131428390;
			
			// aapt resource value: 0x7f0b0427
			public const int qr_code_full_screen_activity_fragment_container = 2131428391;
			
			// aapt resource value: 0x7f0b0428
			public const int ReferralProgram = 2131428392;
			
			// aapt resource value: 0x7f0b0429
			public const int request_for_advertising_id_button = 2131428393;
			
			// aapt resource value: 0x7f0b042a
			public const int restore_account_activity_edit_text = 2131428394;
			
			// aapt resource value: 0x7f0b042b
			public const int restore_account_activity_text = 2131428395;
			
			// aapt resource value: 0x7f0b042c
			public const int restore_user_image = 2131428396;
			
			// aapt resource value: 0x7f0b042d
			public const int restore_user_label = 2131428397;
			
			// aapt resource value: 0x7f0b042e
			public const int restore_user_label_button_title = 2131428398;
			
			// aapt resource value: 0x7f0b042f
			public const int restore_user_separator = 2131428399;
			
			// aapt resource value: 0x7f0b0430
			public const int RibbonSocialCard = 2131428400;
			
			// aapt resource value: 0x7f0b0431
			public const int RibbonSpecialCard = 2131428401;
			
			// aapt resource value: 0x7f0b0432
			public const int search_favorite_button_menu = 2131428402;
			
			// aapt resource value: 0x7f0b0433
			public const int search_favorite_item_favorite_button = 2131428403;
			
			// aapt resource value: 0x7f0b0434
			public const int search_menu_edittext = 2131428404;
			
			// aapt resource value: 0x7f0b0435
			public const int secondPriceText = 2131428405;
			
			// aapt resource value: 0x7f0b0436
			public const int sectionCardsContainerRoot = 2131428406;
			
			// aapt resource value: 0x7f0b0437
			public const int sectionHeaderElement = 2131428407;
			
			// aapt resource value: 0x7f0b0438
			public const int sectionHeaderShowMoreButton = 2131428408;
			
			// aapt resource value: 0x7f0b0439
			public const int sectionHeaderTitle = 2131428409;
			
			// aapt resource value: 0x7f0b043a
			public const int sectionImage = 2131428410;
			
			// aapt resource value: 0x7f0b043b
			public const int select = 2131428411;
			
			// aapt resource value: 0x7f0b043c
			public const int select_another_city_image = 2131428412;
			
			// aapt resource value: 0x7f0b043d
			public const int select_another_city_label = 2131428413;
			
			// aapt resource value: 0x7f0b043e
			public const int select_another_city_label_button_title = 2131428414;
			
			// aapt resource value: 0x7f0b043f
			public const int select_another_city_separator = 2131428415;
			
			// aapt resource value: 0x7f0b0440
			public const int send_logs_butt = 2131428416;
			
			// aapt resource value: 0x7f0b0441
			public const int server_url_autotest = 2131428417;
			
			// aapt resource value: 0x7f0b0442
			public const int server_url_autotest2 = 2131428418;
			
			// aapt resource value: 0x7f0b0443
			public const int server_url_etxt = 2131428419;
			
			// aapt resource value: 0x7f0b0444
			public const int server_url_local = 2131428420;
			
			// aapt resource value: 0x7f0b0445
			public const int server_url_production = 2131428421;
			
			// aapt resource value: 0x7f0b0446
			public const int server_url_radiogroup = 2131428422;
			
			// aapt resource value: 0x7f0b0447
			public const int server_url_testing = 2131428423;
			
			// aapt resource value: 0x7f0b0448
			public const int show_presents_drawer = 2131428424;
			
			// aapt resource value: 0x7f0b0449
			public const int show_presents_image = 2131428425;
			
			// aapt resource value: 0x7f0b044a
			public const int show_qr_code_digital_switcher = 2131428426;
			
			// aapt resource value: 0x7f0b044b
			public const int simpleCardContainer = 2131428427;
			
			// aapt resource value: 0x7f0b044c
			public const int simpleCardElement = 2131428428;
			
			// aapt resource value: 0x7f0b044d
			public const int singleImageElement = 2131428429;
			
			// aapt resource value: 0x7f0b0487
			public const int slide_image = 2131428487;
			
			// aapt resource value: 0x7f0b044e
			public const int something_wrong_image = 2131428430;
			
			// aapt resource value: 0x7f0b044f
			public const int specialCardElement = 2131428431;
			
			// aapt resource value: 0x7f0b0450
			public const int subscribe_push_checkbox = 2131428432;
			
			// aapt resource value: 0x7f0b0451
			public const int subscribe_push_notifications_switcher = 2131428433;
			
			// aapt resource value: 0x7f0b0452
			public const int subscribe_to_geofence_checkbox = 2131428434;
			
			// aapt resource value: 0x7f0b0453
			public const int subscribe_to_geofence_layout = 2131428435;
			
			// aapt resource value: 0x7f0b0454
			public const int subscribe_to_geofence_text_view = 2131428436;
			
			// aapt resource value: 0x7f0b0455
			public const int summarised_points_text = 2131428437;
			
			// aapt resource value: 0x7f0b0456
			public const int tag_id = 2131428438;
			
			// aapt resource value: 0x7f0b0457
			public const int text_qr_code = 2131428439;
			
			// aapt resource value: 0x7f0b0458
			public const int textElement = 2131428440;
			
			// aapt resource value: 0x7f0b0459
			public const int timeHeader = 2131428441;
			
			// aapt resource value: 0x7f0b045a
			public const int timePicker = 2131428442;
			
			// aapt resource value: 0x7f0b045b
			public const int title_subscribe_push = 2131428443;
			
			// aapt resource value: 0x7f0b045c
			public const int title_text = 2131428444;
			
			// aapt resource value: 0x7f0b045d
			public const int titleText = 2131428445;
			
			// aapt resource value: 0x7f0b045e
			public const int toggle_button = 2131428446;
			
			// aapt resource value: 0x7f0b045f
			public const int topShadow = 2131428447;
			
			// aapt resource value: 0x7f0b0460
			public const int tv_currency = 2131428448;
			
			// aapt resource value: 0x7f0b0461
			public const int tv_mayor_badge = 2131428449;
			
			// aapt resource value: 0x7f0b0462
			public const int tv_title = 2131428450;
			
			// aapt resource value: 0x7f0b0463
			public const int tvDecreaseCount = 2131428451;
			
			// aapt resource value: 0x7f0b0464
			public const int tvIncreaseCount = 2131428452;
			
			// aapt resource value: 0x7f0b0465
			public const int tvLastItemContent = 2131428453;
			
			// aapt resource value: 0x7f0b0466
			public const int tvMessage = 2131428454;
			
			// aapt resource value: 0x7f0b0467
			public const int tvPrice = 2131428455;
			
			// aapt resource value: 0x7f0b0468
			public const int tvPriceUnit = 2131428456;
			
			// aapt resource value: 0x7f0b0469
			public const int tvText = 2131428457;
			
			// aapt resource value: 0x7f0b046a
			public const int unableUseReason = 2131428458;
			
			// aapt resource value: 0x7f0b046b
			public const int user_id_value = 2131428459;
			
			// aapt resource value: 0x7f0b046c
			public const int validation_bottom_control_panel = 2131428460;
			
			// aapt resource value: 0x7f0b046d
			public const int validation_card_preview_text = 2131428461;
			
			// aapt resource value: 0x7f0b046e
			public const int validation_image = 2131428462;
			
			// aapt resource value: 0x7f0b046f
			public const int validation_image_header_container = 2131428463;
			
			// aapt resource value: 0x7f0b0470
			public const int validation_image_header_gradient = 2131428464;
			
			// aapt resource value: 0x7f0b0471
			public const int validation_market_description_container = 2131428465;
			
			// aapt resource value: 0x7f0b0472
			public const int validation_market_description_scroll_view = 2131428466;
			
			// aapt resource value: 0x7f0b0473
			public const int validation_title_market = 2131428467;
			
			// aapt resource value: 0x7f0b0474
			public const int view_main_layout = 2131428468;
			
			// aapt resource value: 0x7f0b0475
			public const int webview = 2131428469;
			
			// aapt resource value: 0x7f0b0476
			public const int webview_progress_bar = 2131428470;
			
			// aapt resource value: 0x7f0b0477
			public const int wideCardElement = 2131428471;
		}
		
		public partial class Integer {
			
			// aapt resource value: 0x7f090008
			public const int flash_view_color_alpha = 2131296264;
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0300e5
			public const int _do_description_free_string = 2130903269;
			
			// aapt resource value: 0x7f0300e6
			public const int _do_modifier_header = 2130903270;
			
			// aapt resource value: 0x7f0300e7
			public const int _do_modifier_item_check = 2130903271;
			
			// aapt resource value: 0x7f0300e8
			public const int _do_modifier_item_radio = 2130903272;
			
			// aapt resource value: 0x7f0300e9
			public const int _view_horizotal_line = 2130903273;
			
			// aapt resource value: 0x7f0300ea
			public const int activity_invite_friend = 2130903274;
			
			// aapt resource value: 0x7f0300eb
			public const int activity_payment_processing_web_page = 2130903275;
			
			// aapt resource value: 0x7f0300ec
			public const int add_cart_item = 2130903276;
			
			// aapt resource value: 0x7f0300ed
			public const int AdvancedTimePickerView = 2130903277;
			
			// aapt resource value: 0x7f0300ee
			public const int bottom_action_panel = 2130903278;
			
			// aapt resource value: 0x7f0300ef
			public const int CvvHintView = 2130903279;
			
			// aapt resource value: 0x7f0300f0
			public const int debug = 2130903280;
			
			// aapt resource value: 0x7f0300f1
			public const int dialolg_posttransaction_result = 2130903281;
			
			// aapt resource value: 0x7f0300f2
			public const int DigitalOrderingCategoryLayout = 2130903282;
			
			// aapt resource value: 0x7f0300f3
			public const int DigitalOrderingOrderInfo = 2130903283;
			
			// aapt resource value: 0x7f0300f4
			public const int DigitalOrderingOrderInfoItem = 2130903284;
			
			// aapt resource value: 0x7f0300f5
			public const int FeedbackSearchListItem = 2130903285;
			
			// aapt resource value: 0x7f0300f6
			public const int form_layout = 2130903286;
			
			// aapt resource value: 0x7f0300f7
			public const int form_number_picker = 2130903287;
			
			// aapt resource value: 0x7f0300f8
			public const int fragment_dialog_webview = 2130903288;
			
			// aapt resource value: 0x7f0300f9
			public const int FragmentContainerLayout = 2130903289;
			
			// aapt resource value: 0x7f0300fa
			public const int FullSectionActivity = 2130903290;
			
			// aapt resource value: 0x7f0300fb
			public const int ImagesListFragment = 2130903291;
			
			// aapt resource value: 0x7f0300fc
			public const int InfoScreenActivity = 2130903292;
			
			// aapt resource value: 0x7f0300fd
			public const int InfoScreenContactRow = 2130903293;
			
			// aapt resource value: 0x7f0300fe
			public const int InviteCodeView = 2130903294;
			
			// aapt resource value: 0x7f0300ff
			public const int InviteFriendActivity = 2130903295;
			
			// aapt resource value: 0x7f030100
			public const int InviteFriendBonusRow = 2130903296;
			
			// aapt resource value: 0x7f030101
			public const int item_form_layout = 2130903297;
			
			// aapt resource value: 0x7f030102
			public const int ItemsListFragment = 2130903298;
			
			// aapt resource value: 0x7f030103
			public const int listitem_answer = 2130903299;
			
			// aapt resource value: 0x7f030104
			public const int listitem_multi_answer = 2130903300;
			
			// aapt resource value: 0x7f030105
			public const int loading_screen = 2130903301;
			
			// aapt resource value: 0x7f030106
			public const int main_category_screen = 2130903302;
			
			// aapt resource value: 0x7f030107
			public const int MainScreenActivity = 2130903303;
			
			// aapt resource value: 0x7f030108
			public const int MapAcitvity = 2130903304;
			
			// aapt resource value: 0x7f030109
			public const int MessageLayout = 2130903305;
			
			// aapt resource value: 0x7f03010a
			public const int multi_brand_button_content = 2130903306;
			
			// aapt resource value: 0x7f03010b
			public const int MultibrandListPage = 2130903307;
			
			// aapt resource value: 0x7f03010c
			public const int order_status_screen = 2130903308;
			
			// aapt resource value: 0x7f03010d
			public const int partial_social_network_with_descr = 2130903309;
			
			// aapt resource value: 0x7f03010e
			public const int PayingCardSelect = 2130903310;
			
			// aapt resource value: 0x7f03010f
			public const int PresentPointsHintView = 2130903311;
			
			// aapt resource value: 0x7f030110
			public const int qr_code_full_screen_activity_layout = 2130903312;
			
			// aapt resource value: 0x7f030111
			public const int qr_code_info_screen = 2130903313;
			
			// aapt resource value: 0x7f030112
			public const int RestorePointsInputView = 2130903314;
			
			// aapt resource value: 0x7f030113
			public const int search_favorite_favorite_button = 2130903315;
			
			// aapt resource value: 0x7f030114
			public const int settings_screen = 2130903316;
			
			// aapt resource value: 0x7f030115
			public const int validation = 2130903317;
			
			// aapt resource value: 0x7f030116
			public const int WebViewDialog_v1 = 2130903318;
		}
		
		public partial class Menu {
			
			// aapt resource value: 0x7f0e0002
			public const int action_search_menu = 2131623938;
		}
		
		public partial class Mipmap {
			
			// aapt resource value: 0x7f0d0000
			public const int ArrowDown = 2131558400;
			
			// aapt resource value: 0x7f0d0001
			public const int ArrowUp = 2131558401;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f07009a
			public const int open = 2131165338;
			
			// aapt resource value: 0x7f07009b
			public const int tag_id = 2131165339;
			
			// aapt resource value: 0x7f07009c
			public const int tag_type = 2131165340;
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f080000
			public const int AppTheme = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int AppTheme_NoActionBar = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int CheckoutForm = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int DatePickerDialogTheme = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int DefaultContentText = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int DetailedTextTheme = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int SyveTorSecondaryTheme = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int SyveTorTheme = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int SyveTorTheme_Launcher = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int WebViewTheme = 2131230729;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public partial class Styleable {
			
			public static int[] ActionBar;
			
			public static int[] ActionBarLayout;
			
			public static int[] ActionMenuItemView;
			
			public static int[] ActionMode;
			
			public static int[] ActivityChooserView;
			
			public static int[] AlertDialog;
			
			public static int[] AppBarLayout;
			
			public static int[] AppBarLayout_LayoutParams;
			
			public static int[] AppCompatTextView;
			
			public static int[] ButtonBarLayout;
			
			public static int[] CardView;
			
			public static int[] CollapsingAppBarLayout_LayoutParams;
			
			public static int[] CollapsingToolbarLayout;
			
			public static int[] CompoundButton;
			
			public static int[] CoordinatorLayout;
			
			public static int[] CoordinatorLayout_LayoutParams;
			
			public static int[] CustomRatingLayout;
			
			public static int[] CustomState;
			
			public static int[] CustomWalletTheme;
			
			public static int[] DrawerArrowToggle;
			
			public static int[] FloatingActionButton;
			
			public static int[] ForegroundLinearLayout;
			
			public static int[] GridLayout;
			
			public static int[] GridLayout_Layout;
			
			public static int[] HintCircle;
			
			public static int[] LinearLayoutCompat;
			
			public static int[] LinearLayoutCompat_Layout;
			
			public static int[] ListPopupWindow;
			
			public static int[] LoadingImageView;
			
			public static int[] MapAttrs;
			
			public static int[] MenuGroup;
			
			public static int[] MenuItem;
			
			public static int[] MenuView;
			
			public static int[] NavigationView;
			
			public static int[] PercentLayout_Layout;
			
			public static int[] PopupWindow;
			
			public static int[] PopupWindowBackgroundState;
			
			public static int[] RecyclerView;
			
			public static int[] ScrimInsetsFrameLayout;
			
			public static int[] ScrollingViewBehavior_Params;
			
			public static int[] SearchView;
			
			public static int[] SignInButton;
			
			public static int[] SnackbarLayout;
			
			public static int[] Spinner;
			
			public static int[] StyledTextView;
			
			public static int[] SwitchCompat;
			
			public static int[] TabLayout;
			
			public static int[] TextAppearance;
			
			public static int[] TextInputLayout;
			
			public static int[] Theme;
			
			public static int[] Toolbar;
			
			public static int[] View;
			
			public static int[] ViewBackgroundHelper;
			
			public static int[] ViewStubCompat;
			
			public static int[] WalletFragmentOptions;
			
			public static int[] WalletFragmentStyle;
			
			public static int[] com_facebook_like_view;
			
			public static int[] com_facebook_login_view;
			
			public static int[] com_facebook_profile_picture_view;
		}
	}
}
