using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;

namespace Frontend.Helpers
{
    /// <summary>
    /// Puts half the default margin around every item, so neighbouring items are one margin apart
    /// in grids and plain lists alike.
    /// </summary>
    public class ApplicationCardsItemDecorator : RecyclerView.ItemDecoration
    {
        private readonly int _halfMargin;

        public ApplicationCardsItemDecorator(Context context)
        {
            _halfMargin = context.Resources.GetDimensionPixelSize(Resource.Dimension.default_px_margin) / 2;
        }

        public override void GetItemOffsets(Rect outRect, View view, RecyclerView parent, RecyclerView.State state)
        {
            outRect.Set(_halfMargin, _halfMargin, _halfMargin, _halfMargin);
        }
    }
}
