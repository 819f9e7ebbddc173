// Stand-in of Android.Support.V7.Widget.Toolbar: a bar with a title and a navigation button (the device reaches it as item 0 of the toolbar).
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        private Android.Views.View.IOnClickListener _navigationListener;

        public Toolbar(Context context) : base(context)
        {
        }

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Only stored in this stub; the library shows it in the bar's title view.
        /// </summary>
        public string Title { get; set; }

        public Drawable NavigationIcon { get; set; }

        public void SetNavigationOnClickListener(Android.Views.View.IOnClickListener listener)
        {
            _navigationListener = listener;
        }

        protected internal override string DescribeState()
        {
            var state = base.DescribeState();
            var title = Title == null ? "" : "\"" + Title + "\"";
            if (_navigationListener != null)
            {
                title = title.Length == 0 ? "[navigation]" : title + " [navigation]";
            }
            return string.IsNullOrEmpty(state) ? title : state + " " + title;
        }

        protected internal override bool PickItem(int position)
        {
            if (position != 0 || _navigationListener == null)
            {
                return false;
            }
            _navigationListener.OnClick(this);
            return true;
        }
    }
}
