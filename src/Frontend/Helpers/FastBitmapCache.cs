/*
 * An LruCache of decoded bitmaps, sized in kilobytes. LoadBitmap shows a cached bitmap when one
 * exists for the id. Otherwise it decodes the given bytes, downsampled toward the requested size,
 * then caches the result and shows it in the ImageView with a fade-in. The decode does a
 * bounds-only pass first, so CalculateInSampleSize can pick a power-of-two factor before the real
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Support.V4.Util;
using Android.Widget;
using BackendLibrary.LogFolder;
using Frontend.Customviews;
using Array = Java.Lang.Reflect.Array;

namespace Frontend.Helpers
{
	public class FastBitmapCache : LruCache
	{
	    private Dictionary<int, Bitmap> _templatesForInBitmap;

		public FastBitmapCache (int size) : base(size)
		{
		    _templatesForInBitmap = new Dictionary<int, Bitmap>();
            Android.Util.Log.Debug("[SZ]", "FastBitmapCahe of size " + size + "kb created");
        }

		/// <summary>
		/// Weighs a bitmap at 4 bytes per pixel in whole kilobytes, matching the kilobyte size
		/// given to the constructor. For example, 200×300 gives 240000/1024 = 234.
		/// </summary>
		protected override int SizeOf (Java.Lang.Object key, Java.Lang.Object value)
		{
			if (value is Bitmap){

				return (((value as Bitmap).Height * (value as Bitmap).Width * 4) / 1024);
			}
			else return base.SizeOf (key, value);
		}
			

		/// <summary>
		/// Null bytes clear the view and count as done, and a cache hit skips decoding.
		/// Cancellation is checked only after the decode and the Put. A cancelled load still leaves
		/// its bitmap cached, but it throws OperationCanceledException instead of touching the
		/// view. Every path that doesn't throw returns true.
		/// </summary>
		public async Task<bool> LoadBitmap(string bitmapId, ImageView imageView, byte[] imageBytes, int desiredWidth, int desiredHeight, CancellationToken ct)
		{
			Java.Lang.String cacheBitmapId = new Java.Lang.String(bitmapId);

			if (imageBytes == null)
			{
				imageView.SetImageDrawable(null);
				imageView.AnimateAlphaAppearance();
				return true;
			}

			Bitmap bitmap = (Bitmap)Get(cacheBitmapId);

			if (bitmap == null){
				Bitmap resizedBitmap;
				
					resizedBitmap = await LoadScaledDownBitmapForDisplayAsync (imageBytes, desiredWidth, desiredHeight);
				if (resizedBitmap == null)
				{
					LpLogger.LOG_W("Can't create image bitmap for bitmapId " + bitmapId);
					imageView.SetImageDrawable(null);
					imageView.AnimateAlphaAppearance();
					return true;
				}
				Put(cacheBitmapId, resizedBitmap);
				ct.ThrowIfCancellationRequested();
				imageView.SetImageBitmap(resizedBitmap);
				imageView.AnimateAlphaAppearance();
				return true;
			} else {
				ct.ThrowIfCancellationRequested();
				imageView.SetImageBitmap(bitmap);
				imageView.AnimateAlphaAppearance();
				return true;
			}
		}
			
		/// <summary>
		/// When both sizes are nonzero, the first decode only fills OutWidth and OutHeight. Any
		/// exception, including one from null bytes, is logged and gives null.
		/// </summary>
		public async Task<Bitmap> LoadScaledDownBitmapForDisplayAsync(byte[] imageBytes, int desiredWidth = 0, int desiredHeight = 0)
		{
			try {
				BitmapFactory.Options options = new BitmapFactory.Options();
				if (desiredHeight != 0 && desiredWidth != 0) {
					options.InJustDecodeBounds = true;
					await BitmapFactory.DecodeByteArrayAsync(imageBytes, 0, imageBytes.Length, options);
					options.InSampleSize = CalculateInSampleSize(options, desiredWidth, desiredHeight);
				}
				options.InJustDecodeBounds = false;

                return await BitmapFactory.DecodeByteArrayAsync(imageBytes, 0, imageBytes.Length, options);
			}
			catch (Exception e) {
				LpLogger.LOG_W("Error in LoadScaledDownBitmapForDisplayAsync", e);
				return null;
			}
		}

		/// <summary>
		/// Example: a 4000×3000 source with a 1000×750 request gives halves of 2000 and 1500. Both
		/// exceed the request, so the factor becomes 2. Then 1500/2 = 750 is not above 750, so the
		/// result is 2.
		/// </summary>
		protected int CalculateInSampleSize(BitmapFactory.Options options, int reqWidth, int reqHeight)
		{
			int height = options.OutHeight;
			int width = options.OutWidth;
			int inSampleSize = 1;

			if(height <= reqHeight && width <= reqWidth){
				return inSampleSize;
			}



			int halfHeight = height / 2;
			int halfWidth = width / 2;

			// Calculate the largest inSampleSize value that is a power of 2 and keeps both
			// height and width larger than the requested height and width.

			while ((halfHeight / inSampleSize) > reqHeight
				&& (halfWidth / inSampleSize) > reqWidth) {
				inSampleSize *= 2;
			}

			return inSampleSize;
		}
	}
}
