// Stand-in of Android.Support.V7.App.ActionBarDrawerToggle: the action bar's Home item opens and closes the DrawerLayout's start drawer.
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;

namespace Android.Support.V7.App
{
    public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
    {
        private readonly Android.App.Activity _activity;
        private readonly DrawerLayout _drawerLayout;

        /// <summary>
        /// The two content description resource ids are ignored in this stub; the library uses them
        /// to describe the open and close actions for accessibility.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            _activity = activity;
            _drawerLayout = drawerLayout;
        }

        /// <summary>
        /// Empty in this stub, unlike the library, which sets the drawer indicator to match whether
        /// the drawer is open.
        /// </summary>
        public void SyncState()
        {
        }

        public void OnConfigurationChanged(Configuration newConfig)
        {
            SyncState();
        }

        public bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item != null && item.ItemId == Android.Resource.Id.Home)
            {
                if (_drawerLayout.IsDrawerOpen(GravityCompat.Start))
                {
                    _drawerLayout.CloseDrawer(GravityCompat.Start);
                }
                else
                {
                    _drawerLayout.OpenDrawer(GravityCompat.Start);
                }
                return true;
            }
            return false;
        }

        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset)
        {
        }

        public virtual void OnDrawerOpened(Android.Views.View drawerView)
        {
        }

        public virtual void OnDrawerClosed(Android.Views.View drawerView)
        {
        }

        public virtual void OnDrawerStateChanged(int newState)
        {
        }
    }
}
