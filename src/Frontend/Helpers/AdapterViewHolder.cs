/*
 * Holds one RecyclerView row and caches child-view lookups by resource id, so each id is searched
 * in the row's view tree only once. It also tracks BitmapLoaderTask objects per ImageView, keyed
 * by that view's Id.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;

namespace Frontend.Helpers
{
    public class AdapterViewHolder : RecyclerView.ViewHolder
    {

	    public int ElementId;
	    public BitmapLoaderTask BitmapLoaderTask;

	    private readonly Dictionary<int, View> _cachedViews;
	    private readonly Dictionary<int, BitmapLoaderTask> _imageLoaders;

        public AdapterViewHolder(View itemRootView) : base(itemRootView)
        {
            _cachedViews = new Dictionary<int, View>();
	        _imageLoaders = new Dictionary<int, BitmapLoaderTask>();
        }

		/// <summary>
		/// The first lookup stores its result, even null, and later calls with the same id return
		/// that stored entry cast to K.
		/// </summary>
		public K FindViewById<K>(int resourceId) where K : View {
			if (_cachedViews.ContainsKey(resourceId))
				return (K)_cachedViews[resourceId];
			
			var item = base.ItemView.FindViewById<K>(resourceId);
			_cachedViews.Add(resourceId, item);
			return item;
		}

		public View FindViewById(int resourceId) {
			return FindViewById<View>(resourceId);
		}

	    #region Bitmap Loader dictionary util mehtods

	    /// <summary>
	    /// Dictionary.Add throws if this view's Id already has a task, so any earlier task must be
	    /// removed first.
	    /// </summary>
	    public void PutBitmapLoaderTask(ImageView imageView, BitmapLoaderTask task) {
		    _imageLoaders.Add(imageView.Id, task);
	    }

	    /// <summary>
	    /// Returns null when no task is stored for this view's Id.
	    /// </summary>
	    public BitmapLoaderTask GetBitmapLoaderTask(ImageView imageView) {
		    BitmapLoaderTask task;
		    _imageLoaders.TryGetValue(imageView.Id, out task);
		    return task;
	    }

	    public void RemoveBitmapLoaderTask(ImageView imageView) {
		    _imageLoaders.Remove(imageView.Id);
	    }

		#endregion

    }


}
