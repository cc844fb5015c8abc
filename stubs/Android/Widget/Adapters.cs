// Stand-in of Mono.Android's Android.Widget adapters and adapter views (lists and spinners): they keep
// their adapter and selection and raise ItemSelected/ItemClick as the phone does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => this[position] as Java.Lang.Object ?? (this[position] == null ? null : new Java.Lang.String(this[position].ToString()));
    }

    public class ArrayAdapter : BaseAdapter
    {
        readonly Context context;
        readonly int resource;
        readonly IList items;
        int dropDownResource;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            this.context = context;
            resource = textViewResourceId;
            items = objects;
        }

        /// <summary>
        /// The drop-down layout is only stored and never used, so the spinner's rows come from the
        /// main layout; Android builds the open spinner's list from this layout.
        /// </summary>
        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => items[position] as Java.Lang.Object ?? (items[position] == null ? null : new Java.Lang.String(items[position].ToString()));
        public override long GetItemId(int position) => position;

        /// <summary>A row is the adapter's layout (a text view, or a layout holding one) showing the item's text.</summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? (Android.Content.Res.Resources.NameOf("Layout", resource) != null
                ? new LayoutInflater(context).Inflate(resource, parent, false)
                : new TextView(context));
            // A row layout that is not itself a TextView gets its first descendant TextView filled
            // in, whereas Android's ArrayAdapter, given no field id, throws instead.
            var text = view as TextView ?? Descendants(view).OfType<TextView>().FirstOrDefault();
            if (text != null) text.Text = items[position]?.ToString();
            return view;
        }

        static IEnumerable<View> Descendants(View view) => view.Children.SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal abstract IAdapter RawAdapter { get; }
        int selected = -1, reported = -1;

        public int SelectedItemPosition => selected;
        public Java.Lang.Object SelectedItem => selected >= 0 && RawAdapter != null && selected < RawAdapter.Count ? RawAdapter.GetItem(selected) : null;

        /// <summary>Selection changes are reported to ItemSelected on the next layout pass, which the UI thread runs after the current work.</summary>
        public void SetSelection(int position)
        {
            selected = RawAdapter == null || RawAdapter.Count == 0 ? -1 : position;
            if (this is Spinner) Android.App.Phone.Post(ReportSelection);
        }

        protected void AdapterChanged()
        {
            selected = RawAdapter == null || RawAdapter.Count == 0 ? -1 : this is Spinner ? 0 : -1;
            reported = -1;
            if (this is Spinner) Android.App.Phone.Post(ReportSelection);
        }

        void ReportSelection()
        {
            if (selected == reported || selected < 0) return;
            reported = selected;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, RawAdapter.GetView(selected, null, this), selected, RawAdapter.GetItemId(selected)));
        }

        /// <summary>The person taps row N of a list, or the view with id childId inside it.</summary>
        internal void ClickItem(int position, int childId = 0)
        {
            var view = RawAdapter.GetView(position, null, this);
            if (childId != 0) (view.Find(childId) ?? throw new ArgumentException("row " + position + " has no such view")).PerformClick();
            else if (ItemClick != null) ItemClick(this, new ItemClickEventArgs(this, view, position, RawAdapter.GetItemId(position)));
            else view.PerformClick();
        }

        /// <summary>The rows as they show: each row's texts.</summary>
        internal IEnumerable<string> Rows()
        {
            var adapter = RawAdapter;
            for (int i = 0; adapter != null && i < adapter.Count; i++)
            {
                // Each row is built anew with no view to reuse, whereas Android passes a recycled
                // row as convertView.
                var row = adapter.GetView(i, null, this);
                var texts = new[] { row }.Concat(Descendants(row)).Where(v => v.Visibility == ViewStates.Visible)
                    .Select(v => v is TextView t ? t.Text : v is ImageView image && !(this is Spinner) ? image.Image : null).Where(t => !string.IsNullOrEmpty(t));
                yield return string.Join(" | ", texts);
            }
        }

        static IEnumerable<View> Descendants(View view) => view.Children.SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>
        /// The list holds no child views here, so rows are reached only through Rows and ClickItem,
        /// whereas Android's AdapterView keeps its shown rows as children.
        /// </summary>
        internal override IEnumerable<View> Children => Enumerable.Empty<View>();

        internal override void Describe(StringBuilder s)
        {
            if (this is Spinner) s.Append(" selected=").Append(selected).Append(' ').Append(Quote(SelectedItem?.ToString()));
            base.Describe(s);
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;
        protected AdapterView(Context context) : base(context) { }

        public T Adapter
        {
            get => adapter;
            set { adapter = value; AdapterChanged(); }
        }

        internal override IAdapter RawAdapter => adapter;
    }

    public class ListView : AdapterView<IListAdapter>
    {
        public ListView(Context context) : base(context) { }
    }

    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        public Spinner(Context context) : base(context) { }
    }
}
