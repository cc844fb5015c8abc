// Stand-in of Mono.Android's Android.App dialogs: Dialog, AlertDialog (+Builder), ProgressDialog and
// DatePickerDialog. A shown dialog is recorded by Android.App.Phone; its parts are views in its window
// (title, title divider, message, custom view, buttons), so the device can read them and press buttons.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        IDialogInterfaceOnShowListener showListener;
        internal bool Cancelable = true;
        internal bool CanceledOnTouchOutside = true;
        internal DialogFragment Owner;
        internal View ContentView;

        public Dialog(Context context)
        {
            Context = context;
            Window = new Window(context);
        }

        public Context Context { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        internal string Title { get; private set; }

        public void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;
        public void SetOnShowListener(IDialogInterfaceOnShowListener listener) => showListener = listener;

        public void SetContentView(View view) => ContentView = view;

        public T FindViewById<T>(int id) where T : View => (T)Window.DecorView.Find(id);

        /// <summary>Builds the window's views from the dialog's parts (title, message, content, buttons).</summary>
        internal virtual void Build(ViewGroup decor)
        {
            if (ContentView != null) decor.AddView(ContentView);
        }

        public void Show()
        {
            lock (Phone.Dialogs)
            {
                if (IsShowing) return;
                var decor = (ViewGroup)Window.DecorView;
                if (ContentView?.Parent != null) ContentView.Parent.RemoveView(ContentView);
                decor.RemoveAllViews();
                Build(decor);
                IsShowing = true;
                Phone.Dialogs.Add(this);
            }
            showListener?.OnShow(this);
        }

        /// <summary>The dialog closes; the dialog fragment that owns it is removed with it.</summary>
        public void Dismiss()
        {
            Hide();
            var manager = Owner?.FragmentManager;
            if (manager != null && manager.Fragments.Contains(Owner)) manager.BeginTransaction().Remove(Owner).Commit();
        }

        /// <summary>Hidden: off the screen until Show brings it back.</summary>
        public void Hide()
        {
            lock (Phone.Dialogs)
            {
                IsShowing = false;
                Phone.Dialogs.Remove(this);
            }
        }

        /// <summary>The person presses back on a cancelable dialog.</summary>
        internal void Cancel() => Dismiss();

        internal virtual IEnumerable<Button> Buttons => Enumerable.Empty<Button>();
    }

    public class AlertDialog : Dialog
    {
        public const int ThemeHoloLight = 3;
        readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();
        internal string Message;
        internal View CustomView;

        protected internal AlertDialog(Context context) : base(context) { }

        public void SetMessage(string message) => Message = message;
        public void SetView(View view) => CustomView = view;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => AddButton((int)DialogButtonType.Positive, text, handler, null);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => AddButton((int)DialogButtonType.Negative, text, handler, null);

        internal void AddButton(int which, string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener)
        {
            var button = new Button(Context) { Text = text, Id = 0x01020019 - 1 - which };
            button.DefaultClick = () =>
            {
                handler?.Invoke(this, new DialogClickEventArgs(which));
                listener?.OnClick(this, which);
                Dismiss();
            };
            buttons[which] = button;
        }

        public Button GetButton(int whichButton) => buttons.TryGetValue(whichButton, out var b) ? b : null;

        internal override IEnumerable<Button> Buttons => new[] { -1, -3, -2 }.Where(buttons.ContainsKey).Select(w => buttons[w]);

        internal override void Build(ViewGroup decor)
        {
            if (Title != null) decor.AddView(new TextView(Context) { Text = Title });
            decor.AddView(new View(Context) { Id = Android.Content.Res.Resources.TitleDividerId });
            if (Message != null) decor.AddView(new TextView(Context) { Text = Message });
            if (CustomView != null)
            {
                if (CustomView.Parent != null) CustomView.Parent.RemoveView(CustomView);
                decor.AddView(CustomView);
            }
            base.Build(decor);
            foreach (var button in Buttons) decor.AddView(button);
        }

        public class Builder : Java.Lang.Object
        {
            protected readonly Context context;
            string title, message;
            View view;
            bool cancelable = true;
            readonly List<(int which, string text, EventHandler<DialogClickEventArgs> handler, IDialogInterfaceOnClickListener listener)> buttons =
                new List<(int, string, EventHandler<DialogClickEventArgs>, IDialogInterfaceOnClickListener)>();

            public Builder(Context context) { this.context = context; }
            /// <summary>
            /// The theme resource is ignored in this stub, unlike Android, where the builder styles
            /// the dialog with that theme.
            /// </summary>
            public Builder(Context context, int themeResId) { this.context = context; }

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetTitle(Java.Lang.ICharSequence title) { this.title = title?.ToString(); return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetCancelable(bool cancelable) { this.cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((-1, text, handler, null)); return this; }
            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) { buttons.Add((-1, text, null, listener)); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { buttons.Add((-2, text, handler, null)); return this; }
            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) { buttons.Add((-2, text, null, listener)); return this; }

            public AlertDialog Create() => Fill(new AlertDialog(context));

            protected T Fill<T>(T dialog) where T : AlertDialog
            {
                dialog.SetTitle(title);
                dialog.Message = message;
                dialog.CustomView = view;
                dialog.SetCancelable(cancelable);
                foreach (var b in buttons) dialog.AddButton(b.which, b.text, b.handler, b.listener);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }

        /// <summary>
        /// The indeterminate argument is ignored in this stub, unlike Android, where it sets
        /// whether the dialog's progress bar shows an indeterminate animation; here only the title
        /// and message are shown.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        internal readonly DatePicker Picker;
        readonly IOnDateSetListener listener;
        readonly EventHandler<DateSetEventArgs> handler;

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : this(context, year, month, dayOfMonth)
        {
            this.listener = listener;
        }

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : this(context, year, monthOfYear, dayOfMonth)
        {
            handler = callBack;
        }

        DatePickerDialog(Context context, int year, int month, int day) : base(context)
        {
            Picker = new DatePicker(context) { Year = year, Month = month, DayOfMonth = day };
            CustomView = Picker;
            AddButton((int)DialogButtonType.Negative, "Cancel", null, null);
            GetButton((int)DialogButtonType.Negative).DefaultClick = Dismiss;
            AddButton((int)DialogButtonType.Positive, "OK", null, null);
            GetButton((int)DialogButtonType.Positive).DefaultClick = () =>
            {
                Dismiss();
                listener?.OnDateSet(Picker, Picker.Year, Picker.Month, Picker.DayOfMonth);
                handler?.Invoke(this, new DateSetEventArgs(new DateTime(Picker.Year, Picker.Month + 1, Picker.DayOfMonth)));
            };
        }

        /// <summary>The person sets the picker to a date (month 1..12) and presses OK.</summary>
        internal void Pick(DateTime date)
        {
            Picker.Year = date.Year;
            Picker.Month = date.Month - 1;
            Picker.DayOfMonth = date.Day;
            GetButton((int)DialogButtonType.Positive).PerformClick();
        }

        public interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }

        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }
    }
}
