// Stand-in of Android.Support.V7.App.ActionBar: the bar's title is the activity's title (and the toolbar's, when one was set); Up arrives as the Home menu item.
using Android.Graphics.Drawables;

namespace Android.Support.V7.App
{
    public abstract class ActionBar : Java.Lang.Object
    {
        public abstract string Title { get; set; }

        public abstract int Height { get; }

        public abstract void SetDisplayHomeAsUpEnabled(bool showHomeAsUp);

        public abstract void SetHomeButtonEnabled(bool enabled);

        public abstract void SetHomeAsUpIndicator(Drawable indicator);

        public abstract void Hide();
    }

    internal sealed class WindowActionBar : ActionBar
    {
        private readonly Android.App.Activity _activity;
        private readonly Android.Support.V7.Widget.Toolbar _toolbar;

        internal WindowActionBar(Android.App.Activity activity, Android.Support.V7.Widget.Toolbar toolbar)
        {
            _activity = activity;
            _toolbar = toolbar;
        }

        internal bool HomeAsUp { get; private set; }

        public override string Title
        {
            get => _toolbar != null ? _toolbar.Title : _activity.Title;
            set
            {
                _activity.Title = value;
                if (_toolbar != null)
                {
                    _toolbar.Title = value;
                }
            }
        }

        // The standard 56dp bar.
        public override int Height => (int)(56 * _activity.Resources.DisplayMetrics.Density + 0.5f);

        public override void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
            HomeAsUp = showHomeAsUp;
        }

        /// <summary>
        /// Ignored here; the library changes whether the home button responds.
        /// </summary>
        public override void SetHomeButtonEnabled(bool enabled)
        {
        }

        /// <summary>
        /// The drawable is discarded, where the library shows it in place of the Up arrow.
        /// </summary>
        public override void SetHomeAsUpIndicator(Drawable indicator)
        {
        }

        public override void Hide()
        {
            if (_toolbar != null)
            {
                _toolbar.Visibility = Android.Views.ViewStates.Gone;
            }
        }
    }
}
