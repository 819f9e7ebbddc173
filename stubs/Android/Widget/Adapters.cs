// Stand-in of Android.Widget adapters and adapter views (BaseAdapter, ArrayAdapter, AdapterView, AbsSpinner, Spinner): items come from the adapter when shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : Android.Runtime.IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        protected BaseAdapter() { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetView(position, convertView, parent);
        }

        /// <summary>
        /// NotifyDataSetChanged is empty here; Android notifies the adapter's registered observers
        /// so attached views refresh. These views read the adapter again only when described, and a
        /// spinner's selection is not rechecked.
        /// </summary>
        public virtual void NotifyDataSetChanged() { }
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly List<object> _items;
        readonly int _resource;
        int _dropDownResource;

        protected ArrayAdapter(Context context, int resource, IEnumerable<object> items)
        {
            Context = context;
            _resource = resource;
            _dropDownResource = resource;
            _items = items == null ? new List<object>() : items.ToList();
        }

        public Context Context { get; }

        public override int Count { get { return _items.Count; } }

        public override Java.Lang.Object GetItem(int position) { return Java.Lang.Object.Box(_items[position]); }

        public override long GetItemId(int position) { return position; }

        public void SetDropDownViewResource(int resource) { _dropDownResource = resource; }

        internal string ItemText(int position)
        {
            var item = _items[position];
            // A null item shows as the text null here, while Android's ArrayAdapter calls toString
            // on the item and fails with a NullPointerException.
            return item == null ? "null" : item.ToString();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return ItemView(position, convertView, parent, _resource);
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return ItemView(position, convertView, parent, _dropDownResource);
        }

        /// <summary>The item's text in a TextView: the layout's root TextView (a plain one for the framework's simple item layouts).</summary>
        View ItemView(int position, View convertView, ViewGroup parent, int resource)
        {
            View view = convertView;
            if (view == null)
            {
                var table = Android.Content.Res.ResourceTable.Current;
                bool framework = (resource >> 24) == 0x01;
                view = framework || table.FindFile("layout", table.NameOrNull(resource) ?? "") == null
                    ? new TextView(Context) { Id = Android.Resource.Id.Text1 }
                    : LayoutInflater.From(Context).Inflate(resource, parent, false);
            }
            // Android's ArrayAdapter, given only a layout resource, casts the layout's root to
            // TextView and throws when it is not one; this stub also accepts a root holding a
            // child with the id Text1.
            var text = view as TextView ?? view.FindViewById(Android.Resource.Id.Text1) as TextView;
            if (text == null)
                throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = ItemText(position);
            return view;
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : base(context, textViewResourceId, objects == null ? null : objects.Cast<object>()) { }

        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, objects == null ? null : objects.Cast<object>()) { }
    }

    public abstract class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;

        int _selected = InvalidPosition;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected AdapterView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        internal abstract IAdapter RawAdapter { get; }

        public int Count { get { return RawAdapter == null ? 0 : RawAdapter.Count; } }

        internal int SelectedItemPosition { get { return _selected; } }

        public Java.Lang.Object SelectedItem
        {
            get { return RawAdapter == null || _selected < 0 || _selected >= RawAdapter.Count ? null : RawAdapter.GetItem(_selected); }
        }

        public virtual void SetSelection(int position)
        {
            int count = Count;
            _selected = position < 0 || count == 0 ? InvalidPosition : Math.Min(position, count - 1);
        }

        internal void AdapterChanged()
        {
            _selected = Count > 0 ? 0 : InvalidPosition;
        }

        /// <summary>The text an item shows (its view's text).</summary>
        internal string ItemText(int position)
        {
            var array = RawAdapter as ArrayAdapter;
            if (array != null)
                return array.ItemText(position);
            var view = RawAdapter.GetView(position, null, this);
            var lines = new List<string>();
            ViewDriver.Texts(view, lines);
            return string.Join(" ", lines);
        }

        protected internal override void DescribeItems(List<string> lines, int depth)
        {
            for (int i = 0; i < Count; i++)
                lines.Add(new string(' ', depth * 2) + "[" + i + "]" + (i == _selected ? "*" : "") + " " + ViewDriver.Quote(ItemText(i)));
        }

        protected internal override bool PickItem(int position)
        {
            if (position < 0 || position >= Count)
                return false;
            SetSelection(position);
            return true;
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected AdapterView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract T Adapter { get; set; }

        internal override IAdapter RawAdapter { get { return Adapter; } }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter _adapter;

        protected AbsSpinner(Context context) : base(context) { }
        protected AbsSpinner(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        protected AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        protected AbsSpinner(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            var a = attrs as XmlAttributeSet;
            var entries = a == null ? null : a.Android("entries");
            if (entries != null)
            {
                var items = Android.Content.Res.Resources.Instance.GetStringArray(Android.Content.Res.ResourceTable.Current.Reference(entries));
                // For entries, Android's AbsSpinner also sets the drop-down view resource to the
                // simple spinner drop-down item layout; here the drop-down keeps
                // SimpleSpinnerItem.
                Adapter = new ArrayAdapter<string>(context, Android.Resource.Layout.SimpleSpinnerItem, items);
            }
        }

        protected AbsSpinner(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override ISpinnerAdapter Adapter
        {
            get { return _adapter; }
            set
            {
                _adapter = value;
                AdapterChanged();
            }
        }

        /// <summary>As on Android, a spinner with items keeps one selected: a negative position leaves the selection as it is.</summary>
        public override void SetSelection(int position)
        {
            if (position >= 0 || Count == 0)
                base.SetSelection(position);
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public Spinner(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected Spinner(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>
        /// A fixed height of 144 whatever the items, while Android measures a spinner from its
        /// selected item's view and padding.
        /// </summary>
        internal override int ContentHeight(int width) { return 48 * 3; }

        protected internal override string DescribeState()
        {
            return SelectedItemPosition < 0 ? "(none)" : ViewDriver.Quote(ItemText(SelectedItemPosition));
        }
    }
}
