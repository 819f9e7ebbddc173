using System;
using BackendLibrary.Backend.EngineFolder;
using static BackendLibrary.Backend.ModelFolder.Menu;
using BackendLibrary.Backend.Network.ResponseParser;
using BackendLibrary.LogFolder;

namespace BackendLibrary.Backend.Network.Requests
{
    public class AddDeliveryOrderRequest : Request
    {
        public AddDeliveryOrderRequest() : base("add-delivery-order") { }

        public override void Generate()
        {
            StartRequest();
            string deliveryType = Engine.Instance.Model.Menu.Type == DeliveryType.Delivery ? "delivery" : "pickup";
            Writer.WriteStartElement("delivery-option");
            Writer.WriteAttributeString("type", deliveryType);
            Writer.WriteEndElement();

            Writer.WriteStartElement("delivery-form-answers");
            Writer.WriteQuestions(Engine.Instance.Model.Menu.Type == DeliveryType.Delivery ? Engine.Instance.Model.Menu.DeliveryQuestions : Engine.Instance.Model.Menu.PickUpFormQuestions);
            Writer.WriteEndElement();

            if (Engine.Instance.Model.Menu.SelectedPaymentOption != PaymentOptionType.Default)
            {
                Writer.WriteStartElement("selected-payment-option");

                switch (Engine.Instance.Model.Menu.SelectedPaymentOption)
                {
                    case PaymentOptionType.BankCardApp: Writer.WriteAttributeString("value", "bank-card-app"); break;
                    case PaymentOptionType.CacheCourier: Writer.WriteAttributeString("value", "cache-courier"); break;
                    case PaymentOptionType.BankCardCourier: Writer.WriteAttributeString("value", "bank-card-courier"); break;
                    default: break;
                }

                Writer.WriteEndElement();
            }

            Writer.WriteStartElement("menu-items");

            var catrList = Engine.Instance.Model.Menu.GetCartItems();
            foreach (var item in catrList )
            {
                try {
                    Writer.WriteStartElement("menu-item");

                    Writer.WriteAttributeString("id", item.Id.ToString());
                    Writer.WriteAttributeString("count", item.OrderCount.ToString());

                    Writer.WriteEndElement();
                    
                }catch(Exception e){
                    LpLogger.LOG_E("Cant write menu item: " + item.Id, e);
                }
                
                
            }
            
            Writer.WriteEndElement();

            EndRequest();
        }
    }
}
