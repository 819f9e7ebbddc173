// Stand-in of Android.Views.View, ViewGroup and ContextThemeWrapper: a plain view tree in memory.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Util;

namespace Android.Views
{
    public class ContextThemeWrapper : Android.Content.ContextWrapper
    {
        public ContextThemeWrapper() { }
        public ContextThemeWrapper(Android.Content.Context @base, int themeResId) : base(@base) { ThemeResId = themeResId; }
        public int ThemeResId { get; }
    }

    public enum ViewStates
    {
        /// <summary>
        /// This stub skips the status bar and only sums offsets, so it would ... wait, ignore this
        /// line.
        /// </summary>
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestChildFocus(View child, View focused);
        void RequestLayout();
    }

    public class View : Java.Lang.Object
    {
        public const int NoId = -1;

        int _id = NoId;
        ViewStates _visibility = ViewStates.Visible;
        bool _enabled = true;
        IViewParent _parent;
        ViewGroup.LayoutParams _layoutParams;
        Dictionary<int, Java.Lang.Object> _keyedTags;
        IOnClickListener _clickListener;
        EventHandler _click;
        EventHandler<LongClickEventArgs> _longClick;
        EventHandler<TouchEventArgs> _touch;
        IOnKeyListener _keyListener;
        ViewTreeObserver _observer;
        Android.Views.Animations.Animation _animation;
        bool _focused;
        bool _laidOut;
        int _left, _top, _right, _bottom;
        int _measuredWidth, _measuredHeight;
        int _scrollX, _scrollY;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            var a = attrs as XmlAttributeSet;
            if (a == null)
                return;
            var id = a.Android("id");
            if (id != null)
                _id = ResourceTable.Current.Reference(id);
            switch (a.Android("visibility"))
            {
                case "invisible": _visibility = ViewStates.Invisible; break;
                case "gone": _visibility = ViewStates.Gone; break;
            }
            var b = a.Bool("enabled");
            if (b != null) _enabled = b.Value;
            b = a.Bool("clickable");
            if (b != null) Clickable = b.Value;
            b = a.Bool("longClickable");
            if (b != null) LongClickable = b.Value;
            b = a.Bool("focusable");
            if (b != null) Focusable = b.Value;
            b = a.Bool("focusableInTouchMode");
            if (b != null) FocusableInTouchMode = b.Value;
            var tag = a.Text("tag");
            if (tag != null)
                Tag = tag;
            var background = a.Android("background");
            if (background != null)
                BackgroundNote = background.TrimStart('@');
            var padding = a.Dimension("padding");
            if (padding != null)
                PaddingLeft = PaddingTop = PaddingRight = PaddingBottom = (int)padding.Value;
            PaddingLeft = (int)(a.Dimension("paddingLeft") ?? a.Dimension("paddingStart") ?? PaddingLeft);
            PaddingTop = (int)(a.Dimension("paddingTop") ?? PaddingTop);
            PaddingRight = (int)(a.Dimension("paddingRight") ?? a.Dimension("paddingEnd") ?? PaddingRight);
            PaddingBottom = (int)(a.Dimension("paddingBottom") ?? PaddingBottom);
        }

        protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; private set; }

        public Resources Resources { get { return Context != null ? Context.Resources : Resources.Instance; } }

        public virtual int Id { get { return _id; } set { _id = value; } }

        public virtual ViewStates Visibility
        {
            get { return _visibility; }
            set
            {
                if (_visibility == value)
                    return;
                _visibility = value;
                if (value != ViewStates.Visible && _focused)
                    ClearFocus();
            }
        }

        public virtual bool Enabled { get { return _enabled; } set { _enabled = value; } }

        public bool Clickable { get; set; }
        public bool LongClickable { get; set; }
        public bool Focusable { get; set; }

        bool _focusableInTouchMode;

        /// <summary>Setting it also makes the view focusable, as on the platform.</summary>
        public bool FocusableInTouchMode
        {
            get { return _focusableInTouchMode; }
            set
            {
                _focusableInTouchMode = value;
                if (value)
                    Focusable = true;
            }
        }

        public IViewParent Parent { get { return _parent; } }

        internal void SetParent(IViewParent parent) { _parent = parent; }

        public View RootView
        {
            get
            {
                View v = this;
                while (v._parent is View)
                    v = (View)v._parent;
                return v;
            }
        }

        /// <summary>The token of the window the view is in (its root is a window's DecorView), else null.</summary>
        public Android.OS.IBinder WindowToken
        {
            get
            {
                var decor = RootView as Android.Widget.FrameLayout;
                return decor == null ? null : decor.WindowTokenOfDecor;
            }
        }

        public ViewGroup.LayoutParams LayoutParameters
        {
            get { return _layoutParams; }
            set { _layoutParams = value; RequestLayout(); }
        }

        // ---- tags ----

        public Java.Lang.Object Tag { get; set; }

        public void SetTag(int key, Java.Lang.Object tag)
        {
            if (_keyedTags == null)
                _keyedTags = new Dictionary<int, Java.Lang.Object>();
            _keyedTags[key] = tag;
        }

        public Java.Lang.Object GetTag(int key)
        {
            Java.Lang.Object tag;
            return _keyedTags != null && _keyedTags.TryGetValue(key, out tag) ? tag : null;
        }

        // ---- clicks, touches, keys ----

        public interface IOnClickListener : Android.Runtime.IJavaObject
        {
            void OnClick(View v);
        }

        public interface IOnKeyListener : Android.Runtime.IJavaObject
        {
            bool OnKey(View v, Keycode keyCode, KeyEvent e);
        }

        /// <summary>The listener the Click event installs, as the binding's event does: it replaces any other click listener.</summary>
        sealed class ClickEventDispatcher : Java.Lang.Object, IOnClickListener
        {
            readonly View _view;
            public ClickEventDispatcher(View view) { _view = view; }
            public void OnClick(View v)
            {
                var handler = _view._click;
                if (handler != null)
                    handler(v, EventArgs.Empty);
            }
        }

        public event EventHandler Click
        {
            add
            {
                _click += value;
                if (!(_clickListener is ClickEventDispatcher))
                    _clickListener = new ClickEventDispatcher(this);
                Clickable = true;
            }
            remove
            {
                _click -= value;
                if (_click == null && _clickListener is ClickEventDispatcher)
                    _clickListener = null;
            }
        }

        public void SetOnClickListener(IOnClickListener l)
        {
            _clickListener = l;
            if (l != null)
                Clickable = true;
        }

        internal bool HasClickListener { get { return _clickListener != null; } }

        public virtual bool PerformClick()
        {
            if (_clickListener == null)
                return false;
            _clickListener.OnClick(this);
            return true;
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add { _longClick += value; LongClickable = true; }
            remove { _longClick -= value; }
        }

        public virtual bool PerformLongClick()
        {
            var handler = _longClick;
            if (handler == null)
                return false;
            var args = new LongClickEventArgs(true);
            handler(this, args);
            return args.Handled;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public event EventHandler<TouchEventArgs> Touch
        {
            add { _touch += value; }
            remove { _touch -= value; }
        }

        /// <summary>Offers a tap to the Touch handlers; true when one of them consumed it.</summary>
        internal bool DispatchTouch()
        {
            var handler = _touch;
            if (handler == null)
                return false;
            var args = new TouchEventArgs(true);
            handler(this, args);
            return args.Handled;
        }

        public void SetOnKeyListener(IOnKeyListener l) { _keyListener = l; }

        /// <summary>A key press (down, then up) as the focused view gets it: its key listener first.</summary>
        internal virtual bool DispatchKey(Keycode code)
        {
            if (_keyListener == null || !Enabled)
                return false;
            bool down = _keyListener.OnKey(this, code, new KeyEvent(KeyEventActions.Down, code));
            bool up = _keyListener.OnKey(this, code, new KeyEvent(KeyEventActions.Up, code));
            return down || up;
        }

        // ---- focus ----

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public bool IsFocused { get { return _focused; } }

        /// <summary>
        /// Reports only this view's own focus, the same as IsFocused, unlike Android, where
        /// hasFocus is also true when any descendant holds the focus.
        /// </summary>
        public virtual bool HasFocus { get { return _focused; } }

        internal View FindFocus()
        {
            if (_focused)
                return this;
            var group = this as ViewGroup;
            if (group != null)
                for (int i = 0; i < group.ChildCount; i++)
                {
                    var f = group.GetChildAt(i).FindFocus();
                    if (f != null)
                        return f;
                }
            return null;
        }

        internal bool IsShown
        {
            get
            {
                View v = this;
                while (v != null)
                {
                    if (v._visibility != ViewStates.Visible)
                        return false;
                    v = v._parent as View;
                }
                return true;
            }
        }

        public bool RequestFocus()
        {
            if (!IsShown)
                return false;
            if (!(Focusable || FocusableInTouchMode))
            {
                var group = this as ViewGroup;
                if (group != null)
                    for (int i = 0; i < group.ChildCount; i++)
                        if (group.GetChildAt(i).RequestFocus())
                            return true;
                return false;
            }
            if (_focused)
                return true;
            var old = RootView.FindFocus();
            if (old != null)
                old.SetFocused(false);
            SetFocused(true);
            if (_parent != null)
                _parent.RequestChildFocus(this, this);
            return true;
        }

        /// <summary>
        /// Only calls RequestFocus in this stub, with no touch mode to leave. On Android,
        /// requestFocusFromTouch first takes the window out of touch mode.
        /// </summary>
        public bool RequestFocusFromTouch() { return RequestFocus(); }

        internal void ClearFocusInTree()
        {
            var f = FindFocus();
            if (f != null)
                f.ClearFocus();
        }

        public void ClearFocus()
        {
            if (_focused)
                SetFocused(false);
        }

        void SetFocused(bool focused)
        {
            _focused = focused;
            var handler = FocusChange;
            if (handler != null)
                handler(this, new FocusChangeEventArgs(focused));
        }

        // ---- lookup ----

        public View FindViewById(int id)
        {
            if (id == NoId)
                return null;
            return FindViewTraversal(id);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        internal virtual View FindViewTraversal(int id)
        {
            return _id == id ? this : null;
        }

        public static View Inflate(Context context, int resource, ViewGroup root)
        {
            return LayoutInflater.From(context).Inflate(resource, root);
        }

        // ---- size and layout (nominal numbers: nothing is drawn) ----

        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public sealed class MeasureSpec : Java.Lang.Object
        {
            const int ModeMask = unchecked((int)0xC0000000);
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) { return (size & ~ModeMask) | ((int)mode & ModeMask); }
            public static MeasureSpecMode GetMode(int measureSpec) { return (MeasureSpecMode)(measureSpec & ModeMask); }
            public static int GetSize(int measureSpec) { return measureSpec & ~ModeMask; }
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        /// <summary>
        /// Measures from nominal content sizes, and under AtMost takes the smaller of the desired
        /// and the given size. Android's default onMeasure uses the suggested minimum size and
        /// returns the full spec size for both AtMost and Exactly.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(Resolve(widthMeasureSpec, DesiredSize(true, widthMeasureSpec)),
                                 Resolve(heightMeasureSpec, DesiredSize(false, widthMeasureSpec)));
        }

        /// <summary>
        /// Negative sizes are clamped to 0 here. Android stores the measured values as given.
        /// </summary>
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            _measuredWidth = Math.Max(0, measuredWidth);
            _measuredHeight = Math.Max(0, measuredHeight);
        }

        static int Resolve(int spec, int desired)
        {
            int size = MeasureSpec.GetSize(spec);
            switch (MeasureSpec.GetMode(spec))
            {
                case MeasureSpecMode.Exactly: return size;
                case MeasureSpecMode.AtMost: return Math.Min(desired, size);
                default: return desired;
            }
        }

        internal static int ScreenWidth { get { return ResourceTable.Current.DisplayMetrics.WidthPixels; } }
        internal static int ScreenHeight { get { return ResourceTable.Current.DisplayMetrics.HeightPixels; } }

        int DesiredSize(bool width, int widthSpec)
        {
            int lp = _layoutParams == null ? ViewGroup.LayoutParams.WrapContent : width ? _layoutParams.Width : _layoutParams.Height;
            if (lp > 0)
                return lp;
            if (lp == ViewGroup.LayoutParams.MatchParent)
            {
                int size = MeasureSpec.GetSize(widthSpec);
                if (width && MeasureSpec.GetMode(widthSpec) != MeasureSpecMode.Unspecified && size > 0 && size < 0x3fffffff)
                    return size;
                return width ? ScreenWidth : ScreenHeight;
            }
            int available = MeasureSpec.GetMode(widthSpec) == MeasureSpecMode.Unspecified || MeasureSpec.GetSize(widthSpec) >= 0x3fffffff
                ? ScreenWidth : MeasureSpec.GetSize(widthSpec);
            return width ? ContentWidth(available) + PaddingLeft + PaddingRight : ContentHeight(available - PaddingLeft - PaddingRight) + PaddingTop + PaddingBottom;
        }

        /// <summary>Nominal width of the content (text, image, children) within the available width.</summary>
        internal virtual int ContentWidth(int available) { return 0; }

        /// <summary>Nominal height of the content at the given width.</summary>
        internal virtual int ContentHeight(int width) { return 0; }

        public int MeasuredWidth { get { return _measuredWidth; } }
        public int MeasuredHeight { get { return _measuredHeight; } }

        public void Layout(int l, int t, int r, int b)
        {
            _left = l;
            _top = t;
            _right = r;
            _bottom = b;
            _laidOut = true;
        }

        void EnsureSize()
        {
            if (_laidOut)
                return;
            Measure(MeasureSpec.MakeMeasureSpec(ScreenWidth, MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
        }

        /// <summary>
        /// Before Layout has run, this measures the view at screen width through EnsureSize and
        /// returns the measured size. Android's getWidth and getHeight give 0 until the view is
        /// laid out.
        /// </summary>
        public int Width { get { EnsureSize(); return _laidOut ? _right - _left : _measuredWidth; } }
        public int Height { get { EnsureSize(); return _laidOut ? _bottom - _top : _measuredHeight; } }
        public int Left { get { return _left; } }
        public int Top { get { return _top; } }
        /// <summary>
        /// Without a layout, Right and Bottom are derived from Left and Top plus the measured size.
        /// Android returns the stored frame edges instead.
        /// </summary>
        public int Right { get { return _laidOut ? _right : _left + Width; } }
        public int Bottom { get { return _laidOut ? _bottom : _top + Height; } }

        public float TranslationY { get; set; }

        /// <summary>
        /// Only clears this view's laid-out flag, so Width and Height fall back to measuring.
        /// Android's requestLayout also walks up through the parents and schedules a layout pass
        /// for the whole tree.
        /// </summary>
        public void RequestLayout()
        {
            _laidOut = false;
        }

        /// <summary>
        /// An empty body in this stub. Android schedules a redraw of the view.
        /// </summary>
        public void Invalidate() { }

        /// <summary>
        /// Sums Left and Top (plus TranslationY and ancestor scroll) up to the root, then adds the
        /// fixed StatusBarHeight. Android reads the real position of the window on the screen
        /// instead of a constant offset.
        /// </summary>
        public void GetLocationOnScreen(int[] location)
        {
            int x = 0, y = 0;
            View v = this;
            while (v != null)
            {
                x += v._left - (v == this ? 0 : v._scrollX);
                y += v._top + (int)v.TranslationY - (v == this ? 0 : v._scrollY);
                v = v._parent as View;
            }
            location[0] = x;
            location[1] = y + StatusBarHeight;
        }

        internal const int StatusBarHeight = 72;

        /// <summary>
        /// Always gives a fixed frame: full screen width, from StatusBarHeight down to screen
        /// height. On Android, the frame follows the window's actual visible area, for example
        /// shrinking when a soft keyboard is shown.
        /// </summary>
        public void GetWindowVisibleDisplayFrame(Android.Graphics.Rect outRect)
        {
            outRect.Set(0, StatusBarHeight, ScreenWidth, ScreenHeight);
        }

        /// <summary>
        /// An empty body in this stub.
        /// </summary>
        public void BuildDrawingCache() { }

        /// <summary>
        /// Draws only the background, stretched to Width and Height. Android's View.draw also draws
        /// the view's content, its children and decorations such as scroll bars and the foreground.
        /// </summary>
        public virtual void Draw(Android.Graphics.Canvas canvas)
        {
            if (Background != null)
            {
                Background.SetBounds(0, 0, Width, Height);
                Background.Draw(canvas);
            }
        }

        // ---- scrolling ----

        public int ScrollX { get { return _scrollX; } }
        public int ScrollY { get { return _scrollY; } }

        public virtual void ScrollTo(int x, int y)
        {
            if (x == _scrollX && y == _scrollY)
                return;
            _scrollX = x;
            _scrollY = y;
            ViewTreeObserver.DispatchScrollChanged();
        }

        public void ScrollBy(int x, int y) { ScrollTo(_scrollX + x, _scrollY + y); }

        public ViewTreeObserver ViewTreeObserver
        {
            get
            {
                var root = RootView;
                if (root._observer == null)
                    root._observer = new ViewTreeObserver();
                return root._observer;
            }
        }

        // ---- background ----

        /// <summary>What the background was last set to, for the screen dump.</summary>
        internal string BackgroundNote { get; set; }

        Android.Graphics.Drawables.Drawable _background;

        public Android.Graphics.Drawables.Drawable Background
        {
            get { return _background; }
            set { _background = value; BackgroundNote = value == null ? null : value.ToString(); }
        }

        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { Background = d; }

        public void SetBackgroundColor(Android.Graphics.Color color)
        {
            Background = new Android.Graphics.Drawables.ColorDrawable(color);
        }

        /// <summary>
        /// Drops any background and records only the resource's kind and name, so Background reads
        /// null afterwards. Android loads the drawable from the resource and sets it as the
        /// background.
        /// </summary>
        public void SetBackgroundResource(int resid)
        {
            _background = null;
            BackgroundNote = resid == 0 ? null : ResourceTable.Current.KindAndName(resid);
        }

        // ---- animations (run at once: the end arrives on the main looper) ----

        public Android.Views.Animations.Animation Animation { get { return _animation; } }

        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            if (_animation != null && _animation != animation)
                _animation.Detach();
            _animation = animation;
            animation.Run(this);
        }

        public void ClearAnimation()
        {
            var a = _animation;
            _animation = null;
            if (a != null)
                a.Detach();
        }

        internal void AnimationFinished(Android.Views.Animations.Animation animation)
        {
            if (_animation == animation)
                _animation = null;
        }

        // ---- main thread ----

        public bool Post(Action action)
        {
            Android.Runtime.DeviceHost.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Android.Runtime.DeviceHost.PostDelayed(action, delayMillis);
            return true;
        }

        // ---- screen dump hooks (stand-in only, see ViewDriver) ----

        /// <summary>The state shown after the type and id on this view's line of the screen dump.</summary>
        protected internal virtual string DescribeState() { return null; }

        /// <summary>Extra lines under this view's line (list items, links).</summary>
        protected internal virtual void DescribeItems(List<string> lines, int depth) { }

        /// <summary>Text typed into this view by the user (edit fields, pickers); false when it takes none.</summary>
        internal virtual bool TypeText(string text) { return false; }

        /// <summary>Picks item n (AdapterView item, list row); false when there is none.</summary>
        protected internal virtual bool PickItem(int position) { return false; }

        public override string ToString()
        {
            var name = _id == NoId ? null : ResourceTable.Current.NameOrNull(_id);
            return GetType().Name + (name == null ? "" : "#" + name);
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }
        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected ViewGroup(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int ChildCount { get { return _children.Count; } }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < _children.Count ? _children[index] : null;
        }

        public int IndexOfChild(View child) { return _children.IndexOf(child); }

        public virtual void AddView(View child) { AddView(child, -1, child.LayoutParameters); }

        public virtual void AddView(View child, int index) { AddView(child, index, child.LayoutParameters); }

        public virtual void AddView(View child, LayoutParams @params) { AddView(child, -1, @params); }

        public virtual void AddView(View child, int width, int height)
        {
            var p = GenerateDefaultLayoutParams();
            p.Width = width;
            p.Height = height;
            AddView(child, -1, p);
        }

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (@params == null)
                @params = GenerateDefaultLayoutParams();
            else if (!CheckLayoutParams(@params))
                @params = GenerateLayoutParams(@params);
            child.LayoutParameters = @params;
            if (index < 0 || index > _children.Count)
                _children.Add(child);
            else
                _children.Insert(index, child);
            child.SetParent(this);
            RequestLayout();
        }

        public virtual void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                view.ClearFocusInTree();
                view.SetParent(null);
                RequestLayout();
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var v in _children.ToArray())
                RemoveView(v);
        }

        /// <summary>
        /// Only forwards the request to the parent. Android's ViewGroup also remembers the focused
        /// child and unfocuses the child that held focus before.
        /// </summary>
        public void RequestChildFocus(View child, View focused)
        {
            if (Parent != null)
                Parent.RequestChildFocus(this, focused);
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in _children.ToArray())
            {
                var v = child.FindViewTraversal(id);
                if (v != null)
                    return v;
            }
            return null;
        }

        protected virtual bool CheckLayoutParams(LayoutParams p) { return p != null; }

        protected virtual LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        protected virtual LayoutParams GenerateLayoutParams(LayoutParams p) { return p; }

        /// <summary>
        /// Returns MarginLayoutParams, so margins from the XML are read for every group. Android's
        /// base ViewGroup returns plain LayoutParams here and leaves margin support to subclasses
        /// that override it.
        /// </summary>
        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            return new MarginLayoutParams(Context, attrs);
        }

        /// <summary>Children stacked one under the other by default (FrameLayout overrides: the tallest child).</summary>
        internal virtual bool StacksChildren { get { return false; } }

        internal override int ContentHeight(int width)
        {
            int total = 0;
            foreach (var child in _children)
            {
                if (child.Visibility == ViewStates.Gone)
                    continue;
                child.Measure(MeasureSpec.MakeMeasureSpec(Math.Max(0, width), MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                var m = child.LayoutParameters as MarginLayoutParams;
                int h = child.MeasuredHeight + (m == null ? 0 : m.TopMargin + m.BottomMargin);
                total = StacksChildren ? total + h : Math.Max(total, h);
            }
            return total;
        }

        internal override int ContentWidth(int available)
        {
            int widest = 0;
            foreach (var child in _children)
            {
                if (child.Visibility == ViewStates.Gone)
                    continue;
                child.Measure(MeasureSpec.MakeMeasureSpec(available, MeasureSpecMode.AtMost), MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
                widest = Math.Max(widest, child.MeasuredWidth);
            }
            return widest;
        }

        /// <summary>Default pick for a plain group: tap its n-th shown child (or the first clickable view in it).</summary>
        protected internal override bool PickItem(int position)
        {
            int n = 0;
            foreach (var child in _children.ToArray())
            {
                if (child.Visibility != ViewStates.Visible)
                    continue;
                if (n++ == position)
                    return ViewDriver.TapView(ViewDriver.FirstClickable(child) ?? child);
            }
            return false;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int FillParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source)
            {
                Width = source.Width;
                Height = source.Height;
            }

            public LayoutParams(Context c, IAttributeSet attrs)
            {
                var a = attrs as XmlAttributeSet;
                Width = a == null ? WrapContent : a.LayoutSize("layout_width");
                Height = a == null ? WrapContent : a.LayoutSize("layout_height");
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                var m = source as MarginLayoutParams;
                if (m != null)
                {
                    LeftMargin = m.LeftMargin;
                    TopMargin = m.TopMargin;
                    RightMargin = m.RightMargin;
                    BottomMargin = m.BottomMargin;
                }
            }

            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var a = attrs as XmlAttributeSet;
                if (a == null)
                    return;
                var all = a.Dimension("layout_margin");
                if (all != null)
                    LeftMargin = TopMargin = RightMargin = BottomMargin = (int)all.Value;
                LeftMargin = (int)(a.Dimension("layout_marginLeft") ?? a.Dimension("layout_marginStart") ?? LeftMargin);
                TopMargin = (int)(a.Dimension("layout_marginTop") ?? TopMargin);
                RightMargin = (int)(a.Dimension("layout_marginRight") ?? a.Dimension("layout_marginEnd") ?? RightMargin);
                BottomMargin = (int)(a.Dimension("layout_marginBottom") ?? BottomMargin);
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
        }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17,
        FillHorizontal = 7,
        FillVertical = 112,
        Fill = 119,
        Start = 8388611,
        End = 8388613
    }

    public class ViewTreeObserver : Java.Lang.Object
    {
        internal ViewTreeObserver() { }

        public event EventHandler ScrollChanged;

        internal void DispatchScrollChanged()
        {
            var handler = ScrollChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
