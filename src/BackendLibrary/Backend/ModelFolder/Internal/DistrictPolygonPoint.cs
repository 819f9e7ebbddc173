/*
 * One vertex of a district polygon, holding latitude, longitude and an Ordinal; nothing in this
 * class sorts points by Ordinal.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
	[Serializable]
	[DataContract]
	public class DistrictPolygonPoint
	{
		[DataMember]
		public readonly double Latitude; 

		[DataMember]
		public readonly double Longitude;

		[DataMember]
		public readonly int Ordinal;

		public DistrictPolygonPoint(double latitude, double longitude, int ordinal)
		{
			Latitude = latitude;
			Longitude = longitude;
			Ordinal = ordinal;
		}
	}
}
