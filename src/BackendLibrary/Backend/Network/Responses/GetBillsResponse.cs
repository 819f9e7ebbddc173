using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.Backend.ModelFolder.Billing;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Network.Responses
{
    public class GetBillsResponse : Response
    {
        public List<BillCategory> BillCategories { get; set; }
        public List<Bill> Bills { get; set; }
        public string PaymentButtonName { get; set; }
        public string Header { get; set; }

        public GetBillsResponse(string responseString)
            : base(responseString)
        {
        }

        public override void Parse()
        {
            BillCategories = new List<BillCategory>();
            Bills = new List<Bill>();

            Header = RootElement.GetCData("header");
            PaymentButtonName = RootElement.GetCData("payment-button-name");

            foreach (var category in RootElement.GetElementsList("categories", "category"))
            {
                try
                {
                    var id = Convert.ToInt32(category.Attribute("id").Value);
                    var priority = Convert.ToInt32(category.Attribute("priority").Value);
                    var name = category.GetCData("name");
                    BillCategories.Add(new BillCategory(id, priority, name));
                }
                catch (Exception exc)
                {
                    LpLogger.LOG_W("Cannot parce bill category: " + category.Attribute("id").Value, exc);
                }
            }

            var billsList = RootElement.GetElementsList("bills", "bill");
            foreach (var bill in billsList)
            {
                try
                {
                    var modelId = billsList.ToList().IndexOf(bill);
                    var categoryId = Convert.ToInt32(bill.Attribute("category-id").Value);
                    var priority = Convert.ToInt32(bill.Attribute("priority").Value);
                    var uid = bill.GetAttributeValueTag("bill-number");
                    var billNumber = bill.GetCData("bill-number");
                    var name = bill.GetCData("name").Trim();
                    var description = bill.Contains("description") ? bill.GetCData("description").Trim() : null;
                    var paymentEnabled = bill.Contains("payment-enabled") ? Convert.ToBoolean(bill.GetAttributeValueTag("payment-enabled")) : true;

                    var billObject = new Bill(modelId, uid, billNumber, name, categoryId, priority, paymentEnabled, description);

                    billObject.TotalVisiblePrice = Convert.ToDouble(bill.Element("total").GetAttributeValue("visible-price"), new CultureInfo("en-US"));
                    billObject.TotalPaymentPrice = Convert.ToDouble(bill.Element("total").GetAttributeValue("payment-price"), new CultureInfo("en-US"));
                    billObject.Editable = Convert.ToBoolean(bill.Element("total").GetAttributeValue("editable"));
                    billObject.TechName = bill.GetAttributeValueTag("tech-name");

                    if (bill.Contains("balance-current-hint"))
                    {
                        billObject.BalanceCurrentHint = bill.GetCData("balance-current-hint");
                    }

                    billObject.CurrentBillValue = Convert.ToDouble(bill.GetAttributeValueTag("current-bill"), new CultureInfo("en-US"));
                    billObject.CurrentBillText = bill.GetCData("current-bill");

                    // парсим иерархированный список из detalization / bill-part
                    if (bill.Contains("detalization"))
                    {
                        billObject.Detalization = new List<BillPart>();
                        foreach (var billPart in bill.GetElementsList("detalization", "bill-part"))
                        {
                            var title = billPart.Value;
                            var billPartPriority = Convert.ToInt32(billPart.Attribute("priority").Value);
                            var billPartValue = Convert.ToDouble(billPart.GetAttributeValue("value"), new CultureInfo("en-US"));
                            billObject.Detalization.Add(new BillPart(title, billPartPriority, billPartValue));
                        }

                        billObject.Detalization.Sort(BillPart.PriorityComparator);
                    }
                    else if (bill.Contains("tariff"))
                    {
                        var tariffElement = bill.GetElement("tariff");
                        billObject.Tariff = new BillTariff();
                        billObject.Tariff.CurrentTariffHeader = tariffElement.GetElement("current-tariff").GetAttributeValue("header");
                        billObject.Tariff.CurrentTariffName = tariffElement.GetElement("current-tariff").GetAttributeValue("name");
                        if (tariffElement.Contains("charge-period"))
                        {
                            billObject.Tariff.ChargePeriodHeader = tariffElement.GetElement("charge-period").GetAttributeValue("name");
                            billObject.Tariff.ChargePeriodValue = Convert.ToDecimal(tariffElement.GetElement("charge-period").GetAttributeValue("value"), System.Globalization.CultureInfo.InvariantCulture);
                        }
                    }

                    if (bill.Contains("commission"))
                    {
                        var commissionElement = bill.GetElement("commission");
                        billObject.Commission = Convert.ToDecimal(commissionElement.GetAttributeValue("value"), System.Globalization.CultureInfo.InvariantCulture);
                    }

                    Bills.Add(billObject);
                }
                catch (Exception exc)
                {
                    LpLogger.LOG_W("Cannot parce bill: " + billsList.ToList().IndexOf(bill), exc);
                }
            }
        }
    }
}
