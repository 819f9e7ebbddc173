/*
 * Represents a named district with a float priority and a list of polygons. A negative priority
 * marks the district as featured, and PriorityComparator sorts districts by ascending priority.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Internal
{
    [Serializable]
    [DataContract]
    public class District
	{
        [DataMember]
        public readonly int Id;

        [DataMember]
        public readonly string Name;
        
        [DataMember]
        public readonly float Priority;
        
        [DataMember]
        public readonly List<DistrictPolygon> Polygons; 

        public District(int id, string name, float priority, List<DistrictPolygon> polygons = null)
        {
            Id = id;
            Name = name;
            Priority = priority;
            // A null argument becomes an empty list, so Polygons is never null after this
            // constructor runs.
            Polygons = polygons ?? new List<DistrictPolygon>();
        }

        public bool IsFeaturedDistrict()
        {
            // Any priority below zero, such as -1, makes the district featured; zero and above do
            // not.
            return Priority < 0;
        }

        public override string ToString()
        {
            return "District (" + Name + ", " + Id + ")"; 
        }
        
        /// <summary>
        /// Ascending order: a district with priority -1 comes before one with 2, since the first
        /// call gives -1; equal priorities give 0.
        /// </summary>
        public static int PriorityComparator(District first, District second)
        {
            if (first.Priority != second.Priority)
            {
                if (first.Priority >= second.Priority)
                {
                    return 1;
                }
                return -1;
            }
            return 0;
        }
	}
}
