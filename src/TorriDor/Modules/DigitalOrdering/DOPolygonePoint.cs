/*
 * Holds one latitude and longitude vertex of a district boundary polygon for serialization.
 */
using System;
using System.Runtime.Serialization;

namespace TorriDor.Modules.DigitalOrdering
{
    [DataContract]
    [Serializable]
    public class DOPolygonePoint
    {
        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }
    }
}
