// Stand-in of Android.App.Dialog, AlertDialog, DatePickerDialog and TimePickerDialog: windows the device keeps in a stack above their activity.
using Android.Content;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        Android.Views.Window window;
        bool created;
        bool hidden;
        bool cancelable = true;
        string title;

        public Dialog(Context context) : this(context, 0) { }

        public Dialog(Context context, int themeResId)
        {
            Context = context;
            ThemeResId = themeResId;
            OwnerActivity = AppRuntime.ActivityOf(context);
        }

        protected Dialog(Context context, bool cancelable, System.EventHandler cancelHandler) : this(context, 0)
        {
            this.cancelable = cancelable;
            if (cancelHandler != null)
                CancelEvent += cancelHandler;
        }

        public Context Context { get; }
        public int ThemeResId { get; }
        public Activity OwnerActivity { get; set; }
        public bool IsShowing { get; private set; }

        public string Title => title;

        /// <summary>The root view given to SetContentView (null until then); the screen shows Window.DecorView, which wraps it.</summary>
        public Android.Views.View ContentView { get; private set; }

        public Android.Views.Window Window => window ?? (window = new Android.Views.Window(Context));
        public Android.Views.LayoutInflater LayoutInflater => Android.Views.LayoutInflater.From(Context);

        public event System.EventHandler ShowEvent;
        public event System.EventHandler DismissEvent;
        public event System.EventHandler CancelEvent;

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.Inflate(layoutResID, Window.DecorView as Android.Views.ViewGroup, false));

        public virtual void SetContentView(Android.Views.View view)
        {
            ContentView = view;
            Window.SetContentView(view);
        }

        public virtual Android.Views.View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : Android.Views.View => (T)FindViewById(id);

        public virtual void SetTitle(string title) => this.title = title;
        public void SetTitle(int titleId) => SetTitle(Context.GetString(titleId));

        public virtual void SetCancelable(bool flag) => cancelable = flag;
        internal bool Cancelable => cancelable;

        public virtual void Show()
        {
            if (!Android.Runtime.DeviceHost.IsMainThread)
            {
                Android.Runtime.DeviceHost.Post(Show);
                return;
            }
            if (IsShowing)
            {
                if (hidden)
                {
                    hidden = false;
                    AppRuntime.AddDialog(this);
                }
                return;
            }
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
            OnStart();
            IsShowing = true;
            AppRuntime.AddDialog(this);
            ShowEvent?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>As on Android the dialog stays showing, only out of sight: Show brings it back, Dismiss still dismisses it.</summary>
        public virtual void Hide()
        {
            hidden = IsShowing;
            AppRuntime.RemoveDialog(this);
        }

        public virtual void Dismiss()
        {
            if (!Android.Runtime.DeviceHost.IsMainThread)
            {
                Android.Runtime.DeviceHost.Post(Dismiss);
                return;
            }
            if (!IsShowing && !AppRuntime.Dialogs.Contains(this))
                return;
            IsShowing = false;
            hidden = false;
            AppRuntime.RemoveDialog(this);
            OnStop();
            DismissEvent?.Invoke(this, System.EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            // This stub fires the cancel event on every call, even when the dialog is not showing;
            // Android's Dialog sends its cancel message only once between one show and the next.
            CancelEvent?.Invoke(this, System.EventArgs.Empty);
            Dismiss();
        }

        public virtual void OnBackPressed()
        {
            if (cancelable)
                Cancel();
        }

        public override string ToString() => GetType().FullName + "@" + GetHashCode().ToString("x");
    }

    public class AlertDialog : Dialog
    {
        readonly System.Collections.Generic.Dictionary<int, System.EventHandler<DialogClickEventArgs>> handlers = new System.Collections.Generic.Dictionary<int, System.EventHandler<DialogClickEventArgs>>();
        readonly System.Collections.Generic.Dictionary<int, string> texts = new System.Collections.Generic.Dictionary<int, string>();
        readonly System.Collections.Generic.Dictionary<int, Android.Widget.Button> buttons = new System.Collections.Generic.Dictionary<int, Android.Widget.Button>();
        Android.Views.View view;

        protected AlertDialog(Context context) : base(context) { }
        protected AlertDialog(Context context, int themeResId) : base(context, themeResId) { }

        public void SetView(Android.Views.View view) => this.view = view;

        public void SetButton(int whichButton, string text, System.EventHandler<DialogClickEventArgs> handler)
        {
            texts[whichButton] = text;
            handlers[whichButton] = handler;
        }

        public Android.Widget.Button GetButton(int whichButton) => buttons.TryGetValue(whichButton, out var b) ? b : null;

        // Title, the custom view, then the buttons with the framework ids (button1 = positive, button2 = negative, button3 = neutral).
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            var root = new Android.Widget.LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
            // The title is read only here, at first creation, so a later SetTitle call does not
            // reach the screen in this stub; Android's AlertDialog passes a new title on to the
            // title view it has already shown.
            if (Title != null)
                root.AddView(new Android.Widget.TextView(Context) { Id = Android.Resource.Id.Title, Text = Title });
            if (view != null)
                root.AddView(view);
            foreach (var which in new[] { (int)DialogButtonType.Positive, (int)DialogButtonType.Negative, (int)DialogButtonType.Neutral })
            {
                if (!texts.ContainsKey(which))
                    continue;
                var button = new Android.Widget.Button(Context) { Text = texts[which] };
                button.Id = which == (int)DialogButtonType.Positive ? Android.Resource.Id.Button1 : which == (int)DialogButtonType.Negative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3;
                button.Click += (s, e) =>
                {
                    handlers[which]?.Invoke(this, new DialogClickEventArgs(which));
                    Dismiss();
                };
                buttons[which] = button;
                root.AddView(button);
            }
            SetContentView(root);
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly IOnDateSetListener listener;

        public interface IOnDateSetListener : Android.Runtime.IJavaObject
        {
            void OnDateSet(Android.Widget.DatePicker view, int year, int month, int dayOfMonth);
        }

        public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth) : base(context, themeResId)
        {
            this.listener = listener;
            DatePicker = new Android.Widget.DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            SetView(DatePicker);
            // The button texts are fixed English words in this stub; Android takes them from its
            // localized string resources.
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => this.listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
        }

        public Android.Widget.DatePicker DatePicker { get; }
    }

    public class TimePickerDialog : AlertDialog
    {
        readonly IOnTimeSetListener listener;

        public interface IOnTimeSetListener : Android.Runtime.IJavaObject
        {
            void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute);
        }

        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : this(context, 0, listener, hourOfDay, minute, is24HourView) { }

        public TimePickerDialog(Context context, int themeResId, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView) : base(context, themeResId)
        {
            this.listener = listener;
            TimePicker = new Android.Widget.TimePicker(context) { Hour = hourOfDay, Minute = minute };
            TimePicker.SetIs24HourView(is24HourView ? Java.Lang.Boolean.True : Java.Lang.Boolean.False);
            SetView(TimePicker);
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => this.listener?.OnTimeSet(TimePicker, TimePicker.Hour, TimePicker.Minute));
            SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
        }

        internal Android.Widget.TimePicker TimePicker { get; }
    }

    public class DialogFragment : Java.Lang.Object
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        /// <summary>
        /// The constructor is private, so this stub can be neither created nor subclassed;
        /// Android's DialogFragment is meant to be subclassed.
        /// </summary>
        DialogFragment() { }
    }

    public enum DialogFragmentStyle
    {
        Normal = 0,
        NoTitle = 1,
        NoFrame = 2,
        NoInput = 3,
    }
}
