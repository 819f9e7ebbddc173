/*
 * Tells a grid layout manager how many columns each card list position takes, judged by the view
 * type the adapter reports. Five card types get one column and every other type gets both, so a
 * small card shares its row with one neighbour.
 */
using Android.Support.V7.Widget;

namespace Frontend.Helpers
{
    /// <summary>
    /// Two-column card grid: ordinary cards take one column, headers, wide cards, special cards,
    /// texts and the other full-width elements take both.
    /// </summary>
    public class ApplicationCardsSpanSizeLookup : GridLayoutManager.SpanSizeLookup
    {
        private const int FullSpan = 2;
        private const int HalfSpan = 1;

        private readonly ApplicationCardsAdapter _adapter;

        public ApplicationCardsSpanSizeLookup(ApplicationCardsAdapter adapter)
        {
            _adapter = adapter;
        }

        public override int GetSpanSize(int position)
        {
            // A position outside 0..ItemCount-1, such as -1 or ItemCount, gets the full width
            // without asking the adapter for a type it cannot index.
            if (position < 0 || position >= _adapter.ItemCount)
            {
                return FullSpan;
            }

            switch (_adapter.GetItemViewType(position))
            {
                // These are the half-width types; any unlisted type falls to the full span.
                case Resource.Id.simpleCardElement:
                case Resource.Id.childSectionCardElement:
                case Resource.Id.deliveryImageCard:
                case Resource.Id.digitalOrderingMenupositionCard:
                case Resource.Id.digitalOrderingCategoryCard:
                    return HalfSpan;
                default:
                    return FullSpan;
            }
        }
    }
}
