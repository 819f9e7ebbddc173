// Stand-in of Android.Support.V4.View.ViewPager: shows the current page of its PagerAdapter as its only child.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    public class ViewPager : ViewGroup
    {
        public interface IOnPageChangeListener : Android.Runtime.IJavaObject
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageSelected(int position);

            void OnPageScrollStateChanged(int state);
        }

        private PagerAdapter _adapter;
        private int _currentItem;
        private Java.Lang.Object _currentObject;
        private int _currentObjectPosition = -1;
        private bool _populatePosted;
        private readonly System.Collections.Generic.List<IOnPageChangeListener> _pageChangeListeners = new System.Collections.Generic.List<IOnPageChangeListener>();

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null && _currentObject != null)
                {
                    _adapter.StartUpdate(this);
                    _adapter.DestroyItem(this, _currentObjectPosition, _currentObject);
                    _adapter.FinishUpdate(this);
                    _currentObject = null;
                    _currentObjectPosition = -1;
                }
                _adapter = value;
                _currentItem = 0;
                if (_adapter != null && !_populatePosted)
                {
                    _populatePosted = true;
                    Android.Runtime.DeviceHost.Post(() =>
                    {
                        _populatePosted = false;
                        Populate();
                    });
                }
            }
        }

        public int CurrentItem
        {
            get => _currentItem;
            set => SetCurrentItem(value, true);
        }

        /// <summary>
        /// smoothScroll is ignored and OnPageScrolled or OnPageScrollStateChanged is never sent,
        /// where the library scrolls and reports both.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (_adapter == null || _adapter.Count <= 0)
            {
                return;
            }
            var oldItem = _currentItem;
            _currentItem = Math.Max(0, Math.Min(item, _adapter.Count - 1));
            Populate();
            if (oldItem != _currentItem)
            {
                foreach (var listener in _pageChangeListeners.ToArray())
                {
                    listener.OnPageSelected(_currentItem);
                }
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener)
        {
            _pageChangeListeners.Add(listener);
        }

        // Keeps exactly the current page instantiated.
        private void Populate()
        {
            // The library also keeps neighbouring pages alive, one on each side by default; here
            // any page change destroys the old page before the new one is instantiated.
            if (_adapter == null || _adapter.Count == 0)
            {
                return;
            }
            if (_currentItem >= _adapter.Count)
            {
                _currentItem = _adapter.Count - 1;
            }
            if (_currentObject != null && _currentObjectPosition == _currentItem)
            {
                return;
            }
            _adapter.StartUpdate(this);
            if (_currentObject != null)
            {
                _adapter.DestroyItem(this, _currentObjectPosition, _currentObject);
            }
            _currentObject = _adapter.InstantiateItem(this, _currentItem);
            _currentObjectPosition = _currentItem;
            _adapter.FinishUpdate(this);
        }

        protected internal override string DescribeState()
        {
            var state = base.DescribeState();
            var page = _adapter == null ? "no pages" : "page " + (_currentItem + 1) + "/" + _adapter.Count;
            return string.IsNullOrEmpty(state) ? page : state + " " + page;
        }

        protected internal override bool PickItem(int position)
        {
            if (_adapter == null || position < 0 || position >= _adapter.Count)
            {
                return false;
            }
            SetCurrentItem(position, true);
            return true;
        }
    }
}
