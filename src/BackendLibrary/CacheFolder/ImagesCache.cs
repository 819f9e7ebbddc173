/*
 * Keeps image bytes as plain files under the images subfolder, one per image key, and copies them
 * into and out of LPImage objects. Single images are saved, loaded and deleted by key; groups of
 * images are deleted by file-name prefix or all at once.
 */
using System;
using System.IO;
using System.Linq;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using BackendLibrary.UtilsFolder;

namespace BackendLibrary.CacheFolder
{
	/// <summary>
	/// Downloaded images, one file per image key (LPImage.ToString()) in the images folder.
	/// </summary>
	public class ImagesCache : Cache
	{
		private const string ImagesDirectory = "images";

		/// <summary>
		/// This is a relative path, so the base class resolves it under the cache folder and
		/// SaveBytes creates the subfolder on the first save.
		/// </summary>
		private static string ImageFileName(LPImage image)
		{
			return Path.Combine(ImagesDirectory, image.ToString());
		}

		public static bool ImageExists(LPImage image)
		{
			return image != null && FileExists(ImageFileName(image));
		}

		public static void SaveImage(LPImage image)
		{
			if (image == null || image.Image == null)
			{
				return;
			}
			SaveBytes(ImageFileName(image), image.Image);
		}

		/// <summary>
		/// Reads the cached bytes into the image; false when nothing is cached.
		/// </summary>
		public static bool LoadImage(LPImage image)
		{
			if (image == null)
			{
				return false;
			}
			var bytes = LoadBytes(ImageFileName(image));
			if (bytes == null)
			{
				return false;
			}
			image.Image = bytes;
			return true;
		}

		public static void DeleteImage(LPImage image)
		{
			if (image == null)
			{
				return;
			}
			// The in-memory bytes are dropped as well, so the image reads as unloaded even if
			// deleting the file fails.
			image.Image = null;
			DeleteFile(ImageFileName(image));
		}

		public static void DeleteOldGiftCertificatesImages()
		{
			try
			{
				var certificates = Engine.Instance.Model.GiftCertificateImages;
				if (certificates == null)
				{
					return;
				}
				// A null PreviewImage is skipped by DeleteImage's own null check.
				foreach (var certificate in certificates)
				{
					DeleteImage(certificate.PreviewImage);
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_W("Cannot delete old gift certificate images", e);
			}
		}

		public static void DeleteCardsImages()
		{
			DeleteImagesWithPrefixes("card-image_", "preview_", "menu-item-image-preview_", "menu-item-image-big_", "menu-category-image_");
		}

		public static void DeleteSectionsImages()
		{
			DeleteImagesWithPrefixes("parent-section_", "child-section_");
		}

		public static void DeleteAllImages()
		{
			DeleteDirectory(ImagesDirectory);
		}

		private static void DeleteImagesWithPrefixes(params string[] prefixes)
		{
			try
			{
				var directory = GetPath(ImagesDirectory);
				if (!Directory.Exists(directory))
				{
					return;
				}
				foreach (var file in Directory.GetFiles(directory))
				{
					var name = Path.GetFileName(file);
					// This is an ordinal prefix match on the bare file name: "preview_12" is
					// removed by the "preview_" prefix, but "x_preview_12" is not.
					if (prefixes.Any(prefix => name.StartsWith(prefix, StringComparison.Ordinal)))
					{
						// GetFiles returns full paths, so the bare name is joined back to the
						// relative folder and DeleteFile rebuilds the full path through GetPath.
						DeleteFile(Path.Combine(ImagesDirectory, name));
					}
				}
			}
			catch (Exception e)
			{
				LpLogger.LOG_W("Cannot delete images", e);
			}
		}
	}
}
