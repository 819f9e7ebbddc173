/*
 * A menu card fixed to the MenuItem type; its two image factories return the dish-specific preview
 * and big images from LPImage.
 */
using System;
using System.Runtime.Serialization;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.Backend.ModelFolder
{
    /// <summary>
    /// A dish of the delivery menu (a MenuCard of type MenuItem), with the dish image sizes.
    /// </summary>
    [Serializable]
    [DataContract]
    public class MenuItem : MenuCard
    {
        public MenuItem()
        {
            // The parameterless path has to set the type itself; the full constructor passes
            // MenuCardType.MenuItem to the base.
            MenuCardType = MenuCardType.MenuItem;
        }

        public MenuItem(int id, long version, string previewText, string description, int categoryId, int priority, int price, bool priceVisible, string imageUrl)
            : base(id, version, previewText, description, categoryId, priority, MenuCardType.MenuItem, price, priceVisible, imageUrl)
        {
        }

        /// <summary>
        /// Both overrides hand this object and the url to LPImage.
        /// </summary>
        protected override LPImage CreatePreviewImage(string imageUrl)
        {
            return LPImage.CreateMenuItemPreviewImage(this, imageUrl);
        }

        protected override LPImage CreateBigImage(string imageUrl)
        {
            return LPImage.CreateMenuItemBigImage(this, imageUrl);
        }
    }
}
