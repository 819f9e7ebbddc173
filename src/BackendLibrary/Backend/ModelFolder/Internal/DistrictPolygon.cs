/*
 * Groups the ordered points that outline one district area.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
	[Serializable]
	[DataContract]
	public class DistrictPolygon
	{
		[DataMember]
		public readonly List<DistrictPolygonPoint> DistrictPolygonPoints; 

		public DistrictPolygon(List<DistrictPolygonPoint> districtPolygonPoints)
		{
			// The list is stored exactly as passed in; unlike District, a null argument is not
			// replaced.
			DistrictPolygonPoints = districtPolygonPoints;
		}
	}
}
