#pragma warning disable 1591

namespace com.syvetor.partner.fenlenex {

	public partial class Resource {
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f020100
			public const int slideshow_1 = 2130837760;
			
			// aapt resource value: 0x7f020101
			public const int slideshow_2 = 2130837761;
			
			// aapt resource value: 0x7f020102
			public const int slideshow_3 = 2130837762;
		}
		
		public partial class Id {
			
			// aapt resource value: 0x7f0b0600
			public const int write_to_support_button = 2131428864;
			
			// aapt resource value: 0x7f0b0601
			public const int phone_sign_in_button = 2131428865;
			
			// aapt resource value: 0x7f0b0602
			public const int redeem_now_button = 2131428866;
			
			// aapt resource value: 0x7f0b0603
			public const int redeem_in_order_button = 2131428867;
		}
	}
}
