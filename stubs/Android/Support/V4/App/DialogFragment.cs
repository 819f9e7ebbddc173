// Stand-in of Android.Support.V4.App.DialogFragment: a fragment shown in a Dialog window on the stand-in device's window stack.
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Support.V4.App
{
    public class DialogFragment : Fragment
    {
        public const int StyleNoTitle = 1;

        public enum DialogFragmentStyle
        {
            Normal = 0,
            NoTitle = 1,
            NoFrame = 2,
            NoInput = 3,
        }

        private bool _cancelable = true;
        private bool _dismissed;
        private bool _viewDestroyed;
        private int _theme;

        public DialogFragment()
        {
        }

        public Android.App.Dialog Dialog { get; private set; }

        public bool ShowsDialog { get; set; } = true;

        public bool Cancelable
        {
            get => _cancelable;
            set
            {
                _cancelable = value;
                Dialog?.SetCancelable(value);
            }
        }

        // The style only changes how the window is drawn; the theme is the dialog's.
        public void SetStyle(int style, int theme)
        {
            // The style argument is dropped. The support library keeps it, removes the title for
            // NoTitle, and uses a panel theme and no input for NoFrame and NoInput.
            if (theme != 0)
            {
                _theme = theme;
            }
        }

        public void SetStyle(DialogFragmentStyle style, int theme)
        {
            SetStyle((int)style, theme);
        }

        public void Show(FragmentManager manager, string tag)
        {
            _dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public int Show(FragmentTransaction transaction, string tag)
        {
            _dismissed = false;
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        public void Dismiss()
        {
            DismissInternal();
        }

        public void DismissAllowingStateLoss()
        {
            DismissInternal();
        }

        private void DismissInternal()
        {
            if (_dismissed)
            {
                return;
            }
            _dismissed = true;
            if (Dialog != null)
            {
                Dialog.Dismiss();
            }
            // Only removes the fragment. The support library, for a dialog shown through a
            // transaction added to the back stack, pops that back stack entry instead.
            if (Manager != null)
            {
                Manager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
            }
        }

        public virtual Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return new Android.App.Dialog(Activity, _theme);
        }

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!_viewDestroyed)
            {
                DismissInternal();
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            ShowsDialog = ContainerId == 0;
        }

        internal override LayoutInflater GetLayoutInflaterForView()
        {
            if (!ShowsDialog)
            {
                return base.GetLayoutInflaterForView();
            }
            var dialog = OnCreateDialog(null);
            Dialog = dialog;
            dialog.CancelEvent += (sender, args) => OnCancel(dialog);
            dialog.DismissEvent += (sender, args) => OnDismiss(dialog);
            return LayoutInflater.From(dialog.Context);
        }

        internal override void AttachView(Android.Views.View view, ViewGroup container)
        {
            if (!ShowsDialog)
            {
                base.AttachView(view, container);
            }
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (!ShowsDialog || Dialog == null)
            {
                return;
            }
            if (View != null)
            {
                if (View.Parent != null)
                {
                    throw new InvalidOperationException("DialogFragment can not be attached to a container view");
                }
                Dialog.SetContentView(View);
            }
            Dialog.SetCancelable(_cancelable);
        }

        public override void OnStart()
        {
            base.OnStart();
            if (Dialog != null)
            {
                _viewDestroyed = false;
                Dialog.Show();
            }
        }

        public override void OnStop()
        {
            base.OnStop();
            Dialog?.Hide();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null)
            {
                _viewDestroyed = true;
                Dialog.Dismiss();
                Dialog = null;
            }
        }
    }
}
