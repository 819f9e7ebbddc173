/*
 * Reads an add-delivery-order reply into three properties: whether the order was accepted, its
 * numeric id and the server's result text, which becomes an empty string when absent.
 */
using System;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// &lt;response type="add-delivery-order" accepted="true|false" order-id="{int}"&gt;&lt;result-text&gt;..&lt;/result-text&gt;&lt;/response&gt;
    /// </summary>
    public class AddDeliveryOrderResponse : Response
    {
        public bool Accepted { get; private set; }
        public int OrderId { get; private set; }
        public string ResultText { get; private set; }

        public AddDeliveryOrderResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
            // FormatException on other text; a null value gives false, just as a null order id
            // below gives 0.
            Accepted = Convert.ToBoolean(RootElement.GetAttributeValue("accepted"));
            OrderId = Convert.ToInt32(RootElement.GetAttributeValue("order-id"));
            ResultText = RootElement.GetCData("result-text") ?? "";
        }
    }
}
