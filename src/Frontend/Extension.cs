using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Frontend.Helpers;

namespace Frontend
{
    /// <summary>
    /// View helpers shared by screens and custom views.
    /// </summary>
    public static class Extension
    {
        const int AppearanceDurationMs = 300;

        /// <summary>
        /// Distance in pixels from the visible top of the scroll view to the top of a view inside
        /// it; scrolling by this amount brings the view to the top.
        /// </summary>
        public static int GetDistToScrollView(this ScrollView scrollView, View view)
        {
            int top = 0;
            View current = view;
            while (current != null && current != scrollView)
            {
                top += current.Top;
                current = current.Parent as View;
            }
            return top - scrollView.ScrollY;
        }

        /// <summary>
        /// Shows one glyph of the icon font in the text view.
        /// </summary>
        public static void SetIconFontSymbol(this TextView textView, string symbol)
        {
            textView.SetTypeface(FontsLoader.LoadTypeface(textView.Context, FontsLoader.IconFontFilename), TypefaceStyle.Normal);
            textView.Text = symbol;
        }

        /// <summary>
        /// Fades the image view in from transparent.
        /// </summary>
        public static void AnimateAlphaAppearance(this ImageView imageView)
        {
            var animation = new AlphaAnimation(0f, 1f);
            animation.Duration = AppearanceDurationMs;
            imageView.StartAnimation(animation);
        }

        public static bool IsPackageInstalled(this Context context, string packageName)
        {
            try
            {
                context.PackageManager.GetPackageInfo(packageName, PackageInfoFlags.Activities);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }
    }
}
