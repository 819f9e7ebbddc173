/*
 * A sales point's id, name, address, coordinates, opening hours, metro stations and phones; both
 * constructors leave the two lists non-null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards
{
    /// <summary>
    /// A point of sale of the partner.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Outlet
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Address { get; set; }

        /// <summary>
        /// Latitude and Longitude are stored exactly as given; nothing here checks their range.
        /// </summary>
        [DataMember]
        public double Latitude { get; set; }

        [DataMember]
        public double Longitude { get; set; }

        [DataMember]
        public string OpeningHours { get; set; }

        [DataMember]
        public List<string> MetroStations { get; set; }

        [DataMember]
        public List<Phone> Phones { get; set; }

        public Outlet()
        {
            MetroStations = new List<string>();
            Phones = new List<Phone>();
        }

        public Outlet(int id, string name, string address, double latitude, double longitude, string openingHours, List<string> metroStations, List<Phone> phones)
        {
            Id = id;
            Name = name;
            Address = address;
            Latitude = latitude;
            Longitude = longitude;
            OpeningHours = openingHours;
            // Null lists from the caller become empty ones, so after either constructor callers
            // can loop over MetroStations and Phones without checking for null.
            MetroStations = metroStations ?? new List<string>();
            Phones = phones ?? new List<Phone>();
        }

        public override string ToString()
        {
            // Gives only the id and the name, as in "Outlet (7, Main street)".
            return "Outlet (" + Id + ", " + Name + ")";
        }
    }
}
