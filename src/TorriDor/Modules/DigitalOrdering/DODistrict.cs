/*
 * Describes a delivery district as an ordering zone with fee settings, zip codes and a boundary
 * polygon, and tests whether a place lies inside a polygon. The copy constructor takes zone and
 * fee settings from another district, then rebuilds peak intervals.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using TorriDor.Utils;

namespace TorriDor.Modules.DigitalOrdering
{
    [Serializable]
    [DataContract]
    public class DODistrict : BaseDOZone
    {
        [DataMember] public decimal FeeFix { get; set; }

        [DataMember] public decimal MinimalOrderSumForZeroFee { get; set; }

        [DataMember] public int FeePercent { get; set; }

        [DataMember] public List<int> ZipCodes { get; set; }

        [DataMember] public List<DOPolygonePoint> Points { get; set; }

        public DODistrict()
        {
            FeePercent = 0;
            FeeFix = 0;
            // The maximum decimal keeps the zero-fee order threshold out of reach until a real
            // value is set.
            MinimalOrderSumForZeroFee = decimal.MaxValue;
            TimePickerInterval = 0;
        }

        public DODistrict(DODistrict baseZone)
        {
            DefaultExecutionTime = baseZone.DefaultExecutionTime;
            DefaultTip = baseZone.DefaultTip;
            EnableOrderWhileNotWorking = baseZone.EnableOrderWhileNotWorking;
            MinimalOrderSum = baseZone.MinimalOrderSum;
            PaymentTypes = baseZone.PaymentTypes;
            PeakHours = baseZone.PeakHours;
            Tax = baseZone.Tax;
            TimePickerInterval = baseZone.TimePickerInterval;
            Tips = baseZone.Tips;
            WorkingDays = baseZone.WorkingDays;
            FeeFix = baseZone.FeeFix;
            FeePercent = baseZone.FeePercent;
            MinimalOrderSumForZeroFee = baseZone.MinimalOrderSumForZeroFee;
            TimePickerInterval = baseZone.TimePickerInterval;

            // Must run after PeakHours is assigned, because the intervals are built from it.
            SetupPeakIntervals(PeakHours);
        }

        /// <summary>
        /// Even-odd ray casting counts edges crossed by a ray from the point toward higher
        /// latitude; an odd count means inside, and an empty list returns false.
        /// </summary>
        internal bool IsPointInPolygon(List<DOPolygonePoint> points, Place point)
        {
            bool result = false;
            for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            {
                // The straddle test guarantees the two longitudes differ, so the division never
                // divides by zero.
                if (points[i].Longitude > point.Longitude != points[j].Longitude > point.Longitude
                    && point.Latitude <
                    (points[j].Latitude - points[i].Latitude) * (point.Longitude - points[i].Longitude) /
                    (points[j].Longitude - points[i].Longitude) + points[i].Latitude)
                {
                    result = !result;
                }
            }

            return result;
        }
    }
}
