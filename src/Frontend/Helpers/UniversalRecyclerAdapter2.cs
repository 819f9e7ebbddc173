using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using BackendLibrary.LogFolder;

namespace Frontend.Helpers
{
    /// <summary>
    /// RecyclerView adapter over a list of typed items. Subclasses build the list
    /// (GetAdapterItemList), register a layout per item type in ItemViewTypes and bind each item
    /// (ProceedWithItem); views they SetOnClickListener(this) report to OnClick.
    /// </summary>
    public abstract class UniversalRecyclerAdapter2<T> : RecyclerView.Adapter, View.IOnClickListener
    {
        /// <summary>
        /// One row: the data item and its item (view) type.
        /// </summary>
        public class AdapterItem
        {
            public AdapterItem(T dataItem, int itemType)
            {
                DataItem = dataItem;
                ItemType = itemType;
            }

            public T DataItem { get; private set; }

            public int ItemType { get; private set; }
        }

        /// <summary>
        /// Null until the list is first asked for; Update reloads it.
        /// </summary>
        protected IList<AdapterItem> _items;

        /// <summary>
        /// Item type -> layout resource. A type not registered here is inflated as a layout id
        /// itself.
        /// </summary>
        protected IDictionary<int, int> ItemViewTypes = new Dictionary<int, int>();

        private readonly object _elementsPackId;

        protected UniversalRecyclerAdapter2(object elementsPackId = null)
        {
            _elementsPackId = elementsPackId;
        }

        /// <summary>
        /// What the list is built from (a section or category id), as given to the constructor.
        /// </summary>
        public object ElementsPackId
        {
            get { return _elementsPackId; }
        }

        protected abstract IList<AdapterItem> GetAdapterItemList();

        protected abstract void ProceedWithItem(AdapterViewHolder viewHolder, int itemType, T dataItem);

        public virtual void OnClick(View v)
        {
        }

        /// <summary>
        /// Id of the model element a row shows, kept on its view holder; -1 when the element has
        /// none.
        /// </summary>
        protected virtual int GetElementId(T dataItem)
        {
            return -1;
        }

        private IList<AdapterItem> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = GetAdapterItemList() ?? new List<AdapterItem>();
                }
                return _items;
            }
        }

        public override int ItemCount
        {
            get { return Items.Count; }
        }

        public override int GetItemViewType(int position)
        {
            return Items[position].ItemType;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            int layoutId;
            if (!ItemViewTypes.TryGetValue(viewType, out layoutId))
            {
                layoutId = viewType;
            }
            return new AdapterViewHolder(LayoutInflater.From(parent.Context).Inflate(layoutId, parent, false));
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (AdapterViewHolder)holder;
            var item = Items[position];
            viewHolder.ElementId = GetElementId(item.DataItem);
            ProceedWithItem(viewHolder, item.ItemType, item.DataItem);
        }

        /// <summary>
        /// Reloads the list. -1 rebinds every row; a position rebinds only that row when the list
        /// kept its length.
        /// </summary>
        public void Update(int position = -1)
        {
            var oldCount = _items == null ? -1 : _items.Count;
            _items = GetAdapterItemList() ?? new List<AdapterItem>();

            if (position >= 0 && position < _items.Count && oldCount == _items.Count)
            {
                NotifyItemChanged(position);
            }
            else
            {
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Loads image bytes into the view through the shared bitmap cache, under uniqueKey. A load
        /// still running for the same view of this holder is cancelled first.
        /// </summary>
        protected async void LoadImageAsynchronously(ImageView imageView, int taskKey, AdapterViewHolder viewHolder, byte[] cachedImage, string uniqueKey, int width, int height)
        {
            var previousTask = viewHolder.GetBitmapLoaderTask(imageView);
            if (previousTask != null)
            {
                previousTask.Cancel();
                viewHolder.RemoveBitmapLoaderTask(imageView);
            }

            var task = new BitmapLoaderTask(taskKey, uniqueKey);
            viewHolder.PutBitmapLoaderTask(imageView, task);
            viewHolder.BitmapLoaderTask = task;

            try
            {
                await BaseActivity.BitmapCache.LoadBitmap(uniqueKey, imageView, cachedImage, width, height, task.Token);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e)
            {
                LpLogger.LOG_W("Can't load image " + uniqueKey, e);
            }
            finally
            {
                if (viewHolder.GetBitmapLoaderTask(imageView) == task)
                {
                    viewHolder.RemoveBitmapLoaderTask(imageView);
                }
                if (viewHolder.BitmapLoaderTask == task)
                {
                    viewHolder.BitmapLoaderTask = null;
                }
            }
        }
    }
}
