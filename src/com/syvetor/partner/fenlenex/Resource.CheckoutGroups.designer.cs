#pragma warning disable 1591

namespace com.syvetor.partner.fenlenex {

	public partial class Resource {
		
		public partial class Id {
			
			// aapt resource value: 0x7f0bfe00
			public const int tip_group = 2131492352;
			
			// aapt resource value: 0x7f0bfe01
			public const int payment_type_group = 2131492353;
			
			// aapt resource value: 0x7f0bfe02
			public const int bank_card_group = 2131492354;
			
			// aapt resource value: 0x7f0bfe03
			public const int card_date_input = 2131492355;
			
			// aapt resource value: 0x7f0bfe04
			public const int date_group = 2131492356;
			
			// aapt resource value: 0x7f0bfe05
			public const int time_group = 2131492357;
		}
	}
}
