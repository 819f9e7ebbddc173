/*
 * A certificate design treated as a card: its priority and image url, plus a preview image that
 * LPImage.CreateGiftCertificateImage makes from this object and the url.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder.GiftCertificates
{
    /// <summary>
    /// A design the buyer picks for a gift certificate.
    /// </summary>
    [Serializable]
    [DataContract]
    public class GiftCertificateImage : AbstractCard
    {
        [DataMember]
        public string ImageUrl { get; set; }

        public GiftCertificateImage()
        {
        }

        public GiftCertificateImage(int id, long version, int priority, string imageUrl)
            : base(id, version, "", priority)
        {
            ImageUrl = imageUrl;
            PreviewImage = LPImage.CreateGiftCertificateImage(this, imageUrl);
        }
    }
}
