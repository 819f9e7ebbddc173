/*
 * Plain data holder: the tariff name and charge period value, each paired with its display header.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Billing
{
    [Serializable]
    [DataContract]
    public class BillTariff
    {
        [DataMember]
        public string CurrentTariffHeader { get; set; }

        [DataMember]
        public string CurrentTariffName { get; set; }

        [DataMember]
        public string ChargePeriodHeader { get; set; }

        [DataMember]
        public decimal ChargePeriodValue { get; set; }
    }
}
