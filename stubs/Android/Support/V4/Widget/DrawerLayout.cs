// Stand-in of Android.Support.V4.Widget.DrawerLayout: its first child is the content, later children are drawers, invisible while closed.
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public interface IDrawerListener : Android.Runtime.IJavaObject
        {
            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);

            void OnDrawerOpened(Android.Views.View drawerView);

            void OnDrawerClosed(Android.Views.View drawerView);

            void OnDrawerStateChanged(int newState);
        }

        private IDrawerListener _listener;

        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetDrawerListener(IDrawerListener listener)
        {
            _listener = listener;
        }

        private List<IDrawerListener> Listeners()
        {
            var all = new List<IDrawerListener>();
            if (_listener != null)
            {
                all.Add(_listener);
            }
            return all;
        }

        // Drawers are the children after the content; Start is the first of them, End the last.
        internal Android.Views.View FindDrawerWithGravity(int gravity)
        {
            if (ChildCount < 2)
            {
                return null;
            }
            // Children's layout gravity is not read, unlike the library, which matches it against
            // the requested side; a 0x05 side picks the last child, any other side the second.
            return (gravity & 0x07) == 0x05 ? GetChildAt(ChildCount - 1) : GetChildAt(1);
        }

        public void OpenDrawer(int gravity)
        {
            var drawer = FindDrawerWithGravity(gravity);
            if (drawer == null || drawer.Visibility == ViewStates.Visible)
            {
                return;
            }
            // The drawer opens at once, so listeners get one full slide followed by
            // OnDrawerOpened, and OnDrawerStateChanged is never sent, where the library animates
            // and reports drag states.
            drawer.Visibility = ViewStates.Visible;
            foreach (var listener in Listeners())
            {
                listener.OnDrawerSlide(drawer, 1f);
                listener.OnDrawerOpened(drawer);
            }
        }

        public void CloseDrawer(int gravity)
        {
            var drawer = FindDrawerWithGravity(gravity);
            if (drawer == null || drawer.Visibility != ViewStates.Visible)
            {
                return;
            }
            drawer.Visibility = ViewStates.Invisible;
            foreach (var listener in Listeners())
            {
                listener.OnDrawerSlide(drawer, 0f);
                listener.OnDrawerClosed(drawer);
            }
        }

        public void CloseDrawers()
        {
            for (int i = 1; i < ChildCount; i++)
            {
                var drawer = GetChildAt(i);
                if (drawer.Visibility == ViewStates.Visible)
                {
                    drawer.Visibility = ViewStates.Invisible;
                    foreach (var listener in Listeners())
                    {
                        // Only OnDrawerClosed is sent here, without the OnDrawerSlide that
                        // CloseDrawer sends.
                        listener.OnDrawerClosed(drawer);
                    }
                }
            }
        }

        public bool IsDrawerOpen(int gravity)
        {
            var drawer = FindDrawerWithGravity(gravity);
            return drawer != null && drawer.Visibility == ViewStates.Visible;
        }

        public override void AddView(Android.Views.View child, int index, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            if (IndexOfChild(child) > 0)
            {
                child.Visibility = ViewStates.Invisible;
            }
        }
    }
}
