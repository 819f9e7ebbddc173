/*
 * Shows one slideshow page as a full-size cropped image. The page number is put into the arguments
 * by the int constructor and read back in OnCreateView, which asks SlideshowActivity for that
 * page's image resource.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Frontend.Helpers;

namespace Frontend.Fragments
{
    /// <summary>
    /// One page of the welcome slideshow; the page number travels in the arguments.
    /// </summary>
    public class SlideshowFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Android recreates fragments through the parameterless constructor; the arguments bundle
        /// is restored afterwards, so the page number survives.
        /// </summary>
        public SlideshowFragment()
        {
        }

        /// <summary>
        /// The page number goes into the arguments rather than a field, because fields are lost
        /// when the fragment is recreated.
        /// </summary>
        public SlideshowFragment(int position)
        {
            var args = new Bundle();
            args.PutInt(Consts.SlideshowFragmentElementId, position);
            Arguments = args;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var imageView = new ImageView(inflater.Context);
            imageView.Id = Resource.Id.slide_image;
            imageView.SetScaleType(ImageView.ScaleType.CenterCrop);
            imageView.SetImageResource(Activities.SlideshowActivity.GetSlideImageId(inflater.Context, Arguments.GetInt(Consts.SlideshowFragmentElementId)));
            return imageView;
        }
    }
}
