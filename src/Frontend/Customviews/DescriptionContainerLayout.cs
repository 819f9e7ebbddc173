using System;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Widget;
using Utils.Helpers;

namespace Frontend.Customviews
{
    /// <summary>
    /// Shows a card or dish description given as HTML (paragraphs and lists).
    /// </summary>
    public class DescriptionContainerLayout : LinearLayout
    {
        private TextView _textView;
        private ScrollView _scrollView;

        protected DescriptionContainerLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public DescriptionContainerLayout(Context context) : base(context)
        {
            Initialize(context);
        }

        public DescriptionContainerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public DescriptionContainerLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize(context);
        }

        private void Initialize(Context context)
        {
            Orientation = Orientation.Vertical;
            _textView = new TextView(context);
            _textView.Id = Resource.Id.description_text;
            AddView(_textView, new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent));
        }

        /// <summary>
        /// When true, links in the description can be tapped; when false, touches go on to the
        /// scroll view around it.
        /// </summary>
        public bool ShouldRespondOnTouch
        {
            set
            {
                _textView.MovementMethod = value ? LinkMovementMethod.Instance : null;
                _textView.Clickable = value;
            }
        }

        /// <summary>
        /// The scroll view that holds this container; it is put back to the top whenever the text
        /// changes.
        /// </summary>
        public void SetUpScrollView(ScrollView scrollView)
        {
            _scrollView = scrollView;
        }

        public void SetText(string html)
        {
#pragma warning disable 618
            _textView.TextFormatted = Html.FromHtml(html ?? "", null, new ListTagHandler());
#pragma warning restore 618
            if (_scrollView != null)
            {
                _scrollView.ScrollTo(0, 0);
            }
        }
    }
}
