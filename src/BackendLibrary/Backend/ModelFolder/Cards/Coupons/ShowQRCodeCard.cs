/*
 * A coupon that carries a text and the code string shown as a QR code.
 */
using System;
using System.Runtime.Serialization;

namespace BackendLibrary.Backend.ModelFolder.Cards.Coupons
{
    /// <summary>
    /// Shows a fixed QR code from the server with a text.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ShowQRCodeCard : Coupon
    {
        [DataMember]
        public string Text { get; set; }

        [DataMember]
        public string QRCodeString { get; set; }

        public ShowQRCodeCard()
        {
        }

        /// <summary>
        /// Takes sectionId before priority, unlike the sibling coupons, which take priority first;
        /// positional callers must keep this order.
        /// </summary>
        public ShowQRCodeCard(int id, long version, string previewText, int sectionId, int priority, string text, string qrCode, string imageUrl)
            : base(id, version, previewText, "", "", sectionId, priority, imageUrl)
        {
            Text = text;
            QRCodeString = qrCode;
        }
    }
}
