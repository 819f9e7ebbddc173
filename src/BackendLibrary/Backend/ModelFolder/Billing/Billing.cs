using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Billing
{
    /// <summary>
    /// The client's utility bills (get-bills), grouped into categories.
    /// </summary>
    [Serializable]
    [DataContract]
    public class Billing
    {
        /// <summary>
        /// Pages under this address opened from an open-url card are payment links of the
        /// utilities service.
        /// </summary>
        public static string NvServicePaymentsUrl
        {
            get { return "https://payments.nvservice.ru/pay"; }
        }

        [DataMember]
        public List<BillCategory> Categories { get; set; }

        [DataMember]
        public string Header { get; set; }

        [DataMember]
        public string PaymentButtonName { get; set; }

        public Billing()
        {
            Categories = new List<BillCategory>();
        }

        /// <summary>
        /// Each bill goes into the Cards of its category; bills of an unknown category are left out.
        /// </summary>
        public Billing(List<BillCategory> categories, List<Bill> bills, string header, string paymentButtonName)
        {
            Categories = categories ?? new List<BillCategory>();
            Header = header;
            PaymentButtonName = paymentButtonName;
            foreach (var bill in bills ?? new List<Bill>())
            {
                var category = Categories.FirstOrDefault(c => c.Id == bill.CategoryId);
                if (category != null)
                {
                    category.Cards.Add(bill);
                }
            }
        }

        /// <summary>
        /// Categories and the bills inside them, highest priority first; empty categories are left
        /// out.
        /// </summary>
        public List<BillCategory> GetSortedBills()
        {
            var categories = Categories.Where(category => category.Cards.Count > 0).ToList();
            categories.Sort(BillCategory.PriorityComparator);
            foreach (var category in categories)
            {
                category.Cards.Sort(AbstractCard.PriorityComparator);
            }
            return categories;
        }
    }
}
