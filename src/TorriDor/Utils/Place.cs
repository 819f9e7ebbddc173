/*
 * Serializable data contract for a location: an address with coordinates and a postal code, plus a
 * flag marking it temporary.
 */
using System;
using System.Runtime.Serialization;

namespace TorriDor.Utils
{
	[Serializable]
	[DataContract]
	public class Place
	{
		[DataMember]
		public string Address { get; set; }
		[DataMember]
		public double Latitude { get; set; }
		[DataMember]
		public double Longitude { get; set; }
		[DataMember]
		public string Zip { get; set; }
		[DataMember]
		public bool IsTemporary { get; set; }
	}
}
