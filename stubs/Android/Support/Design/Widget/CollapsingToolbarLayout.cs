// Stand-in of Android.Support.Design.Widget.CollapsingToolbarLayout: a frame with a title.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class CollapsingToolbarLayout : FrameLayout
    {
        public CollapsingToolbarLayout(Context context) : base(context)
        {
        }

        public CollapsingToolbarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// A plain stored string, so nothing is drawn or collapsed, unlike the library's layout.
        /// </summary>
        public string Title { get; set; }

        protected internal override string DescribeState()
        {
            var state = base.DescribeState();
            var title = Title == null ? "" : "\"" + Title + "\"";
            return string.IsNullOrEmpty(state) ? title : state + " " + title;
        }
    }
}
