// Stand-in of Android.Support.V7.App.AppCompatActivity: a FragmentActivity with a support action bar whose title is the activity's title on the device screen.
using Android.Support.V4.App;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : FragmentActivity
    {
        private ActionBar _supportActionBar;

        public AppCompatActivity()
        {
        }

        public ActionBar SupportActionBar
        {
            get
            {
                if (_supportActionBar == null)
                {
                    _supportActionBar = new WindowActionBar(this, null);
                }
                return _supportActionBar;
            }
        }

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            _supportActionBar = toolbar == null ? null : new WindowActionBar(this, toolbar);
            if (toolbar != null && Title != null)
            {
                toolbar.Title = Title;
            }
        }
    }
}
