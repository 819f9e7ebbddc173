/*
 * Downloads pictures and tells the frontend to redraw what shows them. DownloadImageFromInet
 * settles on an image server and remembers it in the shared Engine.CurrentImageServer. It then
 * builds a request for the LPImage, checks the returned bytes, and stores them on the image and,
 * unless they are kept in RAM, in ImagesCache. ActionAfterImageLoaded takes the same LPImage,
 * finds the card, certificate, section, category or menu position it belongs to in the model or
 * DOEngine, and calls the matching frontend update. Equals and GetHashCode make tasks of one
 * concrete type with one Name compare as duplicates.
 */
using System;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.Backend.EngineFolder.Network;
using BackendLibrary.Backend.ModelFolder;
using BackendLibrary.Backend.ModelFolder.Cards;
using BackendLibrary.Backend.Network.Requests;
using BackendLibrary.CacheFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.UtilsFolder;
using TorriDor;

namespace BackendLibrary.Backend.TasksFolder
{
    /// <summary>
    /// Base of the image tasks: downloading an image from the image server and telling the
    /// frontend that an image is ready. Two image tasks of the same kind and name are the same task.
    /// </summary>
    public abstract class AbstractLoadImageTask : Task
    {
        /// <summary>
        /// Name and isNecessaryTask go to Task unchanged; the name also decides equality.
        /// </summary>
        protected AbstractLoadImageTask(string name, bool isNecessaryTask = false) : base(name, isNecessaryTask)
        {
        }

        /// <summary>
        /// Downloads the image into LPImage.Image. It is also written to the image cache unless it
        /// is kept in memory only.
        /// </summary>
        protected void DownloadImageFromInet(LPImage image, bool keepInRam)
        {
            // A null image is ignored without logging.
            if (image == null)
            {
                return;
            }
            // The current server is shared by all image tasks. When it is unset, the first server
            // in the model is chosen and stored back, so later downloads reuse it without
            // searching again.
            var imageServer = Engine.CurrentImageServer;
            if (imageServer == null && Engine.Instance.Model != null && Engine.Instance.Model.ImageServers != null)
            {
                imageServer = Engine.Instance.Model.ImageServers.FirstOrDefault();
                Engine.CurrentImageServer = imageServer;
            }
            // With no server, the image keeps whatever Image it had and nothing is cached; the log
            // is the only trace.
            if (imageServer == null)
            {
                LpLogger.LOG_W("No image server to download " + image);
                return;
            }

            // When no request text can be built, the download is skipped silently.
            var request = new DownloadImageRequest(image).GenerateRequestAndCatchExceptions();
            if (string.IsNullOrEmpty(request))
            {
                return;
            }
            // The GET goes to the chosen server's Url, and the call's Result holds the raw bytes,
            // which are checked before use.
            byte[] bytes = ServerRequester.SendGetRequest(request, "image", imageServer.Url).Result;
            // Rejected bytes are never stored, so a failed download overwrites neither image.Image
            // nor the cache.
            if (!AbstractSimpleServerRequester.ImageBytesCorrect(bytes))
            {
                LpLogger.LOG_W("Image was not downloaded: " + image);
                return;
            }
            // The bytes are attached before SaveImage receives the same LPImage; an image kept in
            // RAM exists only in image.Image.
            image.Image = bytes;
            if (!keepInRam)
            {
                ImagesCache.SaveImage(image);
            }
        }

        /// <summary>
        /// Tells the screen showing the image's owner to redraw it.
        /// </summary>
        protected void ActionAfterImageLoaded(LPImage image)
        {
            // One try covers everything, so a failure in a model lookup or a frontend callback is
            // logged and never reaches the task.
            try
            {
                var frontend = LpBackend.Instance.Frontend;
                var model = Engine.Instance.Model;
                // Without a model there is nothing to look up, so no frontend call is made.
                if (model == null || image == null)
                {
                    return;
                }
                // Each picture kind is traced through image.ObjectId to its owner, and the owner,
                // not the image, is passed to the frontend. An owner that is not found gets no
                // call.
                switch (image.ImageType)
                {
                    case LPImageType.CardPreview:
                    {
                        var card = model.GetCard(image.ObjectId);
                        if (card != null)
                        {
                            frontend.UpdatePreviewImage(card);
                        }
                        break;
                    }
                    case LPImageType.CardImage:
                    {
                        var card = model.GetCard(image.ObjectId);
                        if (card != null)
                        {
                            frontend.OnCouponImageLoaded(card);
                        }
                        break;
                    }
                    case LPImageType.GiftCertificateImage:
                    {
                        var certificate = model.GiftCertificateImages == null ? null : model.GiftCertificateImages.FirstOrDefault(c => c.Id == image.ObjectId);
                        if (certificate != null)
                        {
                            frontend.UpdateGiftCertificateImage(certificate);
                        }
                        break;
                    }
                    // Parent section images, like every kind without its own case, redraw the
                    // whole main screen.
                    case LPImageType.ParentSection:
                        frontend.UpdateMainScreen();
                        break;
                    case LPImageType.ChildSection:
                    {
                        var section = Section.GetSectionById(image.ObjectId) as ChildSection;
                        if (section != null)
                        {
                            frontend.UpdateChildSectionImage(section);
                        }
                        break;
                    }
                    case LPImageType.MenuCategoryImage:
                    case LPImageType.DOCategoryImage:
                    {
                        var doEngine = Engine.Instance.DOEngine;
                        // Both category kinds first look for a DOEngine category whose image has
                        // the same ToString text as the loaded one, so a different LPImage
                        // instance with that text still matches. If one is found, the menu
                        // category lookup is skipped.
                        var doCategory = doEngine != null && doEngine.Categories != null
                            ? doEngine.Categories.FirstOrDefault(c => c.Image != null && c.Image.ToString() == image.ToString())
                            : null;
                        if (doCategory != null)
                        {
                            frontend.UpdateDOCategoryPreviewImage(doCategory);
                            break;
                        }
                        // Falls back to the menu category with this ObjectId, and only when a Menu
                        // is loaded.
                        var category = model.Menu != null ? MenuCategory.FindCategoryById(image.ObjectId) : null;
                        if (category != null)
                        {
                            frontend.UpdateCategoryPreviewImage(category);
                        }
                        break;
                    }
                    case LPImageType.DOMenuPositionImage:
                    {
                        var doEngine = Engine.Instance.DOEngine;
                        // Works like the category case: positions are filtered with OfType and
                        // matched by image text. Only when none matches is the menu item with this
                        // ObjectId refreshed as a preview.
                        var position = doEngine != null && doEngine.MenuPositions != null
                            ? doEngine.MenuPositions.OfType<DOMenuPosition>().FirstOrDefault(p => p.Image != null && p.Image.ToString() == image.ToString())
                            : null;
                        if (position != null)
                        {
                            frontend.UpdateDOPositionPreviewImage(position);
                            break;
                        }
                        var menuCard = model.Menu != null ? model.Menu.FindMenuItemById(image.ObjectId) : null;
                        if (menuCard != null)
                        {
                            frontend.UpdateMenuItemPreviewImage(menuCard);
                        }
                        break;
                    }
                    // Preview and big images of menu items go to different frontend methods, each
                    // after finding the item through FindMenuItemById.
                    case LPImageType.MenuItemImagePreview:
                    case LPImageType.MenuCardPreview:
                    {
                        var menuCard = model.Menu != null ? model.Menu.FindMenuItemById(image.ObjectId) : null;
                        if (menuCard != null)
                        {
                            frontend.UpdateMenuItemPreviewImage(menuCard);
                        }
                        break;
                    }
                    case LPImageType.MenuItemImageBig:
                    case LPImageType.MenuCardBig:
                    {
                        var menuCard = model.Menu != null ? model.Menu.FindMenuItemById(image.ObjectId) : null;
                        if (menuCard != null)
                        {
                            frontend.UpdateMenuItemBigImage(menuCard);
                        }
                        break;
                    }
                    default:
                        frontend.UpdateMainScreen();
                        break;
                }
            }
            catch (Exception e)
            {
                // The image text in the warning shows which picture could not be displayed.
                LpLogger.LOG_W("Cannot show loaded image " + image, e);
            }
        }

        public override bool Equals(object obj)
        {
            // Equality needs the exact same runtime type, not just a shared base, plus an equal
            // Name; the cast is valid because the types match. Two null names compare equal.
            return obj != null && obj.GetType() == GetType() && ((Task)obj).Name == Name;
        }

        public override int GetHashCode()
        {
            // Matches Equals: the runtime type and the name are combined by XOR, and a null name
            // is hashed as the empty string, so equal tasks always get equal hashes.
            return GetType().GetHashCode() ^ (Name ?? "").GetHashCode();
        }
    }
}
