// Stand-in of Android.Support.V7.Widget.RecyclerView: binds every adapter item into a view holder and keeps the item views as its children, laid out on the device's main looper.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        public const long NoId = -1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateSettling = 2;

        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();
        private readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        private readonly List<ViewHolder> _attached = new List<ViewHolder>();
        private readonly Dictionary<Android.Views.View, ViewHolder> _holders = new Dictionary<Android.Views.View, ViewHolder>();
        private readonly State _state = new State();
        private Adapter _adapter;
        private LayoutManager _layout;
        private RecycledViewPool _pool;
        private bool _layoutPosted;
        private bool _inLayout;

        public RecyclerView(Context context) : base(context)
        {
        }

        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool HasFixedSize { get; set; }

        internal int FirstVisiblePosition { get; set; }

        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null)
            {
                _adapter.Observers.Remove(this);
                RecycleAll();
            }
            _adapter = adapter;
            if (adapter != null)
            {
                adapter.Observers.Add(this);
            }
            FirstVisiblePosition = 0;
            RequestItemLayout();
        }

        public Adapter GetAdapter()
        {
            return _adapter;
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            if (_layout != null)
            {
                _layout.Owner = null;
            }
            _layout = layout;
            if (layout != null)
            {
                layout.Owner = this;
            }
            RequestItemLayout();
        }

        public LayoutManager GetLayoutManager()
        {
            return _layout;
        }

        public void AddItemDecoration(ItemDecoration decor)
        {
            _decorations.Add(decor);
            RequestItemLayout();
        }

        public RecycledViewPool GetRecycledViewPool()
        {
            if (_pool == null)
            {
                _pool = new RecycledViewPool();
            }
            return _pool;
        }

        public void AddOnScrollListener(OnScrollListener listener)
        {
            _scrollListeners.Add(listener);
        }

        public void ScrollToPosition(int position)
        {
            _layout?.ScrollToPosition(position);
        }

        public void SmoothScrollToPosition(int position)
        {
            _layout?.SmoothScrollToPosition(this, _state, position);
        }

        public ViewHolder GetChildViewHolder(Android.Views.View child)
        {
            if (child != null && _holders.TryGetValue(child, out var holder))
            {
                return holder;
            }
            if (child != null && child.Parent != this)
            {
                throw new ArgumentException("View " + child + " is not a direct child of " + this);
            }
            return null;
        }

        internal void ScrollToItem(int position)
        {
            if (_adapter == null)
            {
                return;
            }
            int count = _adapter.ItemCount;
            FirstVisiblePosition = count == 0 ? 0 : Math.Max(0, Math.Min(position, count - 1));
        }

        // A smooth scroll ends at once: Settling, the scroll itself, then Idle.
        internal void RunSmoothScroll(SmoothScroller scroller)
        {
            int from = FirstVisiblePosition;
            foreach (var listener in _scrollListeners.ToList())
            {
                listener.OnScrollStateChanged(this, ScrollStateSettling);
            }
            ScrollToItem(scroller.TargetPosition);
            // dy is a count of item positions, not a distance: a scroll from item 3 to item 10 in
            // a long enough list gives 7, whereas Android passes the scrolled distance in pixels.
            int dy = FirstVisiblePosition - from;
            foreach (var listener in _scrollListeners.ToList())
            {
                listener.OnScrolled(this, 0, dy);
            }
            foreach (var listener in _scrollListeners.ToList())
            {
                listener.OnScrollStateChanged(this, ScrollStateIdle);
            }
        }

        /// <summary>
        /// Layout here is one callback posted to the main looper rather than Android's measure and
        /// layout pass, and any further request made before it runs is folded into that same
        /// callback.
        /// </summary>
        internal void RequestItemLayout()
        {
            if (_layoutPosted)
            {
                return;
            }
            _layoutPosted = true;
            DeviceHost.Post(() =>
            {
                _layoutPosted = false;
                if (!DeferredWhileStopped())
                {
                    LayoutItems();
                }
            });
        }

        /// <summary>A stopped activity lays out nothing, as on a phone: its lists are laid out once it starts again.</summary>
        private bool DeferredWhileStopped()
        {
            if (!(Context is Android.App.Activity activity) || activity.state < Android.App.Activity.State.Stopped)
            {
                return false;
            }
            if (activity.state == Android.App.Activity.State.Stopped && !activity.pendingLayouts.Contains(RequestItemLayout))
            {
                activity.pendingLayouts.Add(RequestItemLayout);
            }
            return true;
        }

        internal void OnItemChanged(int position)
        {
            DeviceHost.Post(() =>
            {
                if (_layoutPosted || _adapter == null || _layout == null || DeferredWhileStopped())
                {
                    return;
                }
                if (_attached.Count == _adapter.ItemCount && position >= 0 && position < _attached.Count
                    && _attached[position].ItemViewType == _adapter.GetItemViewType(position))
                {
                    _adapter.BindViewHolder(_attached[position], position);
                }
                else
                {
                    LayoutItems();
                }
            });
        }

        private void RecycleAll()
        {
            foreach (var holder in _attached)
            {
                _holders.Remove(holder.ItemView);
                GetRecycledViewPool().PutRecycledView(holder);
            }
            _attached.Clear();
            RemoveAllViews();
        }

        // The layout pass: without an adapter or a layout manager nothing is shown.
        internal void LayoutItems()
        {
            if (_inLayout)
            {
                return;
            }
            _inLayout = true;
            try
            {
                if (_adapter == null || _layout == null)
                {
                    RecycleAll();
                    return;
                }
                int count = _adapter.ItemCount;
                _state.ItemCount = count;
                var types = new int[count];
                for (int position = 0; position < count; position++)
                {
                    types[position] = _adapter.GetItemViewType(position);
                }
                // Holders stay with their item: by stable id when the adapter has them, else by position.
                var holders = new ViewHolder[count];
                var spare = new List<ViewHolder>(_attached);
                for (int position = 0; position < count; position++)
                {
                    ViewHolder kept = null;
                    if (_adapter.HasStableIds)
                    {
                        long id = _adapter.GetItemId(position);
                        kept = spare.FirstOrDefault(h => h.ItemId == id && h.ItemViewType == types[position]);
                    }
                    else if (position < _attached.Count && _attached[position].ItemViewType == types[position])
                    {
                        kept = _attached[position];
                    }
                    if (kept != null)
                    {
                        spare.Remove(kept);
                        holders[position] = kept;
                    }
                }
                _attached.Clear();
                _holders.Clear();
                RemoveAllViews();
                // Every adapter item is bound and added as a child on each pass, unlike Android,
                // which binds only the items that fit in the view plus a few; a 500-item list here
                // keeps 500 child views.
                for (int position = 0; position < count; position++)
                {
                    var holder = holders[position];
                    if (holder == null)
                    {
                        holder = spare.FirstOrDefault(h => h.ItemViewType == types[position]);
                        if (holder != null)
                        {
                            spare.Remove(holder);
                        }
                        else
                        {
                            holder = GetRecycledViewPool().GetRecycledView(types[position]) ?? _adapter.CreateViewHolder(this, types[position]);
                        }
                    }
                    _adapter.BindViewHolder(holder, position);
                    var view = holder.ItemView;
                    if (view.Parent is ViewGroup parent)
                    {
                        parent.RemoveView(view);
                    }
                    _attached.Add(holder);
                    _holders[view] = holder;
                    AddView(view);
                    // The decorations' offsets are gathered and then dropped, so they neither pad
                    // nor move the child as they do on Android.
                    var offsets = new Rect();
                    foreach (var decoration in _decorations)
                    {
                        decoration.GetItemOffsets(offsets, view, this, _state);
                    }
                }
                foreach (var holder in spare)
                {
                    GetRecycledViewPool().PutRecycledView(holder);
                }
                if (FirstVisiblePosition >= count)
                {
                    FirstVisiblePosition = Math.Max(0, count - 1);
                }
            }
            finally
            {
                _inLayout = false;
            }
        }

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
        {
            return p is LayoutParams;
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return new LayoutParams(p);
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new LayoutParams(Context, attrs);
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();

            protected Adapter()
            {
            }

            public abstract int ItemCount { get; }

            /// <summary>
            /// A plain property here; Android throws when stable ids are changed while the adapter
            /// has registered observers, as it does once it is set on a RecyclerView.
            /// </summary>
            public bool HasStableIds { get; set; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position)
            {
                return 0;
            }

            public virtual long GetItemId(int position)
            {
                return NoId;
            }

            public ViewHolder CreateViewHolder(ViewGroup parent, int viewType)
            {
                var holder = OnCreateViewHolder(parent, viewType);
                holder.ItemViewType = viewType;
                return holder;
            }

            public void BindViewHolder(ViewHolder holder, int position)
            {
                holder.Position = position;
                holder.ItemId = HasStableIds ? GetItemId(position) : NoId;
                OnBindViewHolder(holder, position);
            }

            public void NotifyDataSetChanged()
            {
                foreach (var observer in Observers.ToList())
                {
                    observer.RequestItemLayout();
                }
            }

            public void NotifyItemChanged(int position)
            {
                foreach (var observer in Observers.ToList())
                {
                    observer.OnItemChanged(position);
                }
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            internal int Position = NoPosition;

            protected ViewHolder(Android.Views.View itemView)
            {
                ItemView = itemView ?? throw new ArgumentException("itemView may not be null");
            }

            public Android.Views.View ItemView { get; }

            internal int ItemViewType;
            internal long ItemId = NoId;
        }

        public class State : Java.Lang.Object
        {
            internal int ItemCount;
        }

        public new class LayoutParams : ViewGroup.MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }
        }

        public class RecycledViewPool : Java.Lang.Object
        {
            private const int DefaultMaxScrap = 5;
            private readonly Dictionary<int, List<ViewHolder>> _scrap = new Dictionary<int, List<ViewHolder>>();
            private readonly Dictionary<int, int> _maxScrap = new Dictionary<int, int>();

            public void SetMaxRecycledViews(int viewType, int max)
            {
                _maxScrap[viewType] = max;
                if (_scrap.TryGetValue(viewType, out var list))
                {
                    while (list.Count > max)
                    {
                        list.RemoveAt(list.Count - 1);
                    }
                }
            }

            public void PutRecycledView(ViewHolder scrap)
            {
                int type = scrap.ItemViewType;
                if (!_scrap.TryGetValue(type, out var list))
                {
                    list = new List<ViewHolder>();
                    _scrap[type] = list;
                }
                int max = _maxScrap.TryGetValue(type, out var m) ? m : DefaultMaxScrap;
                if (list.Count >= max || list.Contains(scrap))
                {
                    return;
                }
                scrap.Position = NoPosition;
                scrap.ItemId = NoId;
                list.Add(scrap);
            }

            internal ViewHolder GetRecycledView(int viewType)
            {
                if (_scrap.TryGetValue(viewType, out var list) && list.Count > 0)
                {
                    var holder = list[list.Count - 1];
                    list.RemoveAt(list.Count - 1);
                    return holder;
                }
                return null;
            }
        }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, Android.Views.View view, RecyclerView parent, State state)
            {
                outRect.Set(0, 0, 0, 0);
            }
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }

            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy)
            {
            }
        }

        public abstract class SmoothScroller : Java.Lang.Object
        {
            public int TargetPosition { get; set; } = NoPosition;
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView Owner;

            protected LayoutManager()
            {
            }

            protected LayoutManager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public int PaddingTop => Owner?.PaddingTop ?? 0;

            public virtual bool SupportsPredictiveItemAnimations()
            {
                return false;
            }

            /// <summary>
            /// Android's base LayoutManager does nothing here and leaves the jump to subclasses
            /// such as LinearLayoutManager; this stub's base class moves the owner's first visible
            /// position itself, clamped to the adapter's range.
            /// </summary>
            public virtual void ScrollToPosition(int position)
            {
                Owner?.ScrollToItem(position);
            }

            /// <summary>
            /// An empty body, as on Android, except that Android's base class also logs an error
            /// asking subclasses to override it; neither one scrolls.
            /// </summary>
            public virtual void SmoothScrollToPosition(RecyclerView recyclerView, State state, int position)
            {
            }

            public void StartSmoothScroll(SmoothScroller smoothScroller)
            {
                var owner = Owner;
                if (owner != null)
                {
                    // Android animates a smooth scroll over many frames; here a single post runs
                    // the whole scroll, with its state changes, at once.
                    DeviceHost.Post(() => owner.RunSmoothScroll(smoothScroller));
                }
            }

            /// <summary>
            /// The plain top is returned; Android subtracts the item's top decoration inset, which
            /// here is never applied.
            /// </summary>
            public int GetDecoratedTop(Android.Views.View child)
            {
                return child.Top;
            }
        }
    }
}
