/*
 * Reads the complete gift certificate catalogue: a version, then images and items as two separate
 * lists. Both lists are rebuilt on each Parse and keep document order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BackendLibrary.Backend.ModelFolder.GiftCertificates;
using BackendLibrary.Backend.Network.ResponseParser;

namespace BackendLibrary.Backend.Network.Responses
{
    /// <summary>
    /// The full set of gift certificates:
    /// &lt;response type="sync-gift-certificates" version="{long}"&gt;&lt;images&gt;&lt;image id="1" version="1" priority="1"
    /// image-url-part="id=1&amp;amp;v=1"/&gt;*&lt;/images&gt;&lt;items&gt;&lt;item id="1" priority="1" price="1000.00"&gt;&lt;name&gt;..&lt;/name&gt;
    /// &lt;description&gt;..&lt;/description&gt;&lt;/item&gt;*&lt;/items&gt;&lt;/response&gt; (price with '.').
    /// </summary>
    public class SyncGiftCertificatesResponse : Response
    {
        public long Version { get; private set; }
        public List<GiftCertificateImage> GiftCertificatesImages { get; private set; }
        public List<GiftCertificateItem> GiftCertificateItems { get; private set; }

        public SyncGiftCertificatesResponse(string responseString) : base(responseString)
        {
        }

        public override void Parse()
        {
            // Null version text gives 0; non-numeric text throws.
            Version = Convert.ToInt64(RootElement.GetAttributeValue("version"));
            GiftCertificatesImages = new List<GiftCertificateImage>();
            // Unlike questions and outlets, these entries have no try, so one bad image or item
            // throws out of Parse and the constructor and no reply is produced.
            foreach (var image in RootElement.GetElementsList("images", "image"))
            {
                // Id and priority are int and version is long. image-url-part is kept as a URL
                // fragment, such as "id=1&v=1" once the XML escape is decoded, and becomes empty
                // when missing.
                GiftCertificatesImages.Add(new GiftCertificateImage(Convert.ToInt32(image.GetAttributeValue("id")),
                    Convert.ToInt64(image.GetAttributeValue("version")), Convert.ToInt32(image.GetAttributeValue("priority")),
                    image.GetAttributeValue("image-url-part") ?? ""));
            }
            GiftCertificateItems = new List<GiftCertificateItem>();
            foreach (var item in RootElement.GetElementsList("items", "item"))
            {
                // Price is a decimal read with InvariantCulture, so "1000.00" gives 1000.00 in any
                // culture. Missing name and description become empty strings.
                GiftCertificateItems.Add(new GiftCertificateItem(Convert.ToInt32(item.GetAttributeValue("id")),
                    item.GetCData("name") ?? "", item.GetCData("description") ?? "",
                    Convert.ToDecimal(item.GetAttributeValue("price"), CultureInfo.InvariantCulture),
                    Convert.ToInt32(item.GetAttributeValue("priority"))));
            }
        }
    }
}
