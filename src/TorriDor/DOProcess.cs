using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BackendLibrary.Backend.ModelFolder.Forms;
using TorriDor.Modules.DigitalOrdering;

namespace TorriDor
{
	/// <summary>
	/// One way to order (delivery, pick-up or eat-in) with its zones and optional checkout form,
	/// as the processes request gives it.
	/// </summary>
	[Serializable]
	[DataContract]
	public class DOProcess
	{
		public enum Types
		{
			Delivery,
			TakeOut,
			EatIn
		}

		public static class ProcessTypes
		{
			public const Types Delivery = Types.Delivery;
		}

		[DataMember]
		public int Id { get; set; }
		[DataMember]
		public Types Type { get; set; }
		[DataMember]
		public string Title { get; set; }
		[DataMember]
		public string Description { get; set; }
		[DataMember]
		public int Priority { get; set; }
		[DataMember]
		public int FormId { get; set; }
		[DataMember]
		public long FormVersion { get; set; }
		[DataMember]
		public Form Form { get; set; }
		[DataMember]
		public List<DOOutlet> Outlets { get; set; }
		[DataMember]
		public List<DODistrict> Districts { get; set; }
	}

	/// <summary>
	/// The process type whose screens are titled with the menu title rather than an outlet name.
	/// </summary>
	public static class DOProcessType
	{
		public const DOProcess.Types Menu = DOProcess.Types.Delivery;
	}
}
