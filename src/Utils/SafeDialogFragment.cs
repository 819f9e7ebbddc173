/*
 * Shows a dialog fragment only when the activity can host it and no copy of it is already
 * attached, tagging it with its Java simple class name. Every path that ends without showing
 * resets the message center's IsMessageShowing flag to false, including the one that catches an
 * exception. The flag is left alone only when Show is reached. The parameterless overload finds
 * the activity from the frontend's current context.
 */
using Android.Support.V4.App;
using BackendLibrary.Backend.EngineFolder;
using BackendLibrary.LogFolder;
using Frontend;
using System;


namespace Utils
{
    public class SafeDialogFragment:DialogFragment
    {
        public void ShowFragment(BaseActivity activity)
        {
            LpLogger.LOG_D("ShowMessageIfCan  " + System.Threading.Thread.CurrentThread.ManagedThreadId);

            try
            {
                if (activity != null && !activity.IsFinishing && activity.CanShowDialog)
                {
                    //проверка на уже открытый
                    Fragment existing = activity.SupportFragmentManager.FindFragmentByTag(Class.SimpleName);
                    // Both checks compare with this exact instance, first the fragment found under
                    // the tag and then every fragment the manager holds, and that list may be
                    // null.
                    if (this.Equals(existing))
                    {
                        Engine.Instance.MessageCenter.IsMessageShowing = false;
                        return;
                    }

                    if(activity.SupportFragmentManager.Fragments != null)
                    {
                        foreach (var fragment in activity.SupportFragmentManager.Fragments)
                        {
                            if(this.Equals(fragment))
                            {
                                Engine.Instance.MessageCenter.IsMessageShowing = false;
                                return;
                            }
                        }
                    }

                    var ft = activity.SupportFragmentManager.BeginTransaction();

                    // Show adds the fragment through the transaction and commits it, under the
                    // same tag that the duplicate check looks up.
                    Show(ft, Class.SimpleName);
                }
                else
                {
                    Engine.Instance.MessageCenter.IsMessageShowing = false;
                }
            }
            catch (Exception e)
            {
                LpLogger.LOG_E("Cant show " + Class.SimpleName, e);
                Engine.Instance.MessageCenter.IsMessageShowing = false;
            }
        }

        public virtual void ShowFragment()
        {

            var activity = LpFrontend.Context as BaseActivity;
            if (activity != null)
            {
                ShowFragment(activity);
            }
            else
            {
                // This branch only writes a log entry and leaves the message center flag as it
                // was.
                LpLogger.LOG_E("Cant show " + Class.SimpleName + " LpFrontend.Context == null");
            }
        }
    }
}
