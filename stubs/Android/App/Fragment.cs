// Stand-in of Mono.Android's Android.App fragments: a fragment manager per activity runs committed
// transactions on the UI thread (replace/add/remove/hide), creating each fragment's view with the
// inflater and putting it into its container; dialog fragments show their dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Fragment : Java.Lang.Object
    {
        public Activity Activity { get; internal set; }
        public Bundle Arguments { get; set; }
        public FragmentManager FragmentManager => Activity?.FragmentManager;
        public Resources Resources => Activity?.Resources ?? throw new Java.Lang.IllegalStateException("Fragment " + GetType().Name + " not attached to a context.");
        internal View View;
        internal string Tag;
        internal bool IsHidden;
        internal int ContainerId;

        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);

        /// <summary>Attaches the fragment and builds its view into the container (no container: no view is placed).</summary>
        internal virtual void Add(Activity activity, ViewGroup container)
        {
            Activity = activity;
            // Only OnCreate and then OnCreateView run here, with a null saved state; unlike
            // Android, there are no onAttach, onViewCreated or onActivityCreated calls around
            // them.
            OnCreate(null);
            View = OnCreateView(activity.LayoutInflater, container, null);
            if (View != null && container != null) container.AddView(View);
            if (View != null) View.Visibility = IsHidden ? ViewStates.Gone : View.Visibility;
        }

        internal virtual void Remove()
        {
            if (View?.Parent != null) View.Parent.RemoveView(View);
            // Unlike Android, which calls onStop and onDestroyView before onDestroy, this stub
            // goes from OnPause (called in Detach only while the activity is resumed) straight to
            // OnDestroy and OnDetach.
            OnDestroy();
            OnDetach();
            Activity = null;
        }
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly Activity activity;
        internal readonly List<Fragment> Added = new List<Fragment>();
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();

        internal FragmentManager(Activity activity) { this.activity = activity; }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentByTag(string tag)
        {
            lock (Added) return Added.LastOrDefault(f => f.Tag == tag);
        }

        internal int Commit(FragmentTransaction transaction)
        {
            lock (pending) pending.Add(transaction);
            Phone.Post(ExecutePendingTransactions);
            // The transaction's hash code is returned, unlike Android, where commit returns the
            // back stack entry's id, or a negative number when the transaction was not added to
            // the back stack.
            return transaction.GetHashCode();
        }

        internal void ExecutePendingTransactions()
        {
            List<FragmentTransaction> work;
            lock (pending)
            {
                work = pending.ToList();
                pending.Clear();
            }
            foreach (var transaction in work) transaction.Run(activity);
        }

        internal void Attach(Fragment fragment, int containerId, string tag)
        {
            if (activity.IsFinishing) return;
            ViewGroup container = null;
            if (containerId != 0)
                container = activity.FindViewById(containerId) as ViewGroup
                    ?? throw new Java.Lang.Exception("No view found for id 0x" + containerId.ToString("x") + " (" + Resources.NameOf("Id", containerId) + ") for fragment " + fragment.GetType().Name);
            fragment.Tag = tag;
            fragment.ContainerId = containerId;
            lock (Added) Added.Add(fragment);
            fragment.Add(activity, container);
            if (activity.Resumed)
            {
                fragment.OnStart();
                fragment.OnResume();
            }
        }

        internal void Detach(Fragment fragment)
        {
            lock (Added) if (!Added.Remove(fragment)) return;
            if (activity.Resumed) fragment.OnPause();
            fragment.Remove();
        }

        internal void Dispatch(Action<Fragment> call)
        {
            foreach (var fragment in Fragments) call(fragment);
        }

        internal void DestroyAll()
        {
            foreach (var fragment in Fragments) Detach(fragment);
        }

        public IList<Fragment> Fragments
        {
            get { lock (Added) return Added.ToList(); }
        }
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager manager;
        readonly List<Action<Activity>> operations = new List<Action<Activity>>();
        bool committed;

        internal FragmentTransaction(FragmentManager manager) { this.manager = manager; }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            operations.Add(a =>
            {
                foreach (var old in manager.Fragments.Where(f => f.ContainerId == containerViewId && f != fragment)) manager.Detach(old);
                if (!manager.Fragments.Contains(fragment)) manager.Attach(fragment, containerViewId, tag);
            });
            return this;
        }

        internal FragmentTransaction Add(Fragment fragment, string tag)
        {
            operations.Add(a => manager.Attach(fragment, 0, tag));
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            operations.Add(a => manager.Detach(fragment));
            return this;
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            operations.Add(a =>
            {
                fragment.IsHidden = true;
                if (fragment.View != null) fragment.View.Visibility = ViewStates.Gone;
            });
            return this;
        }

        /// <summary>Animations are not played on the stand-in; the transaction keeps them only as part of its chain.</summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public int Commit()
        {
            if (committed) throw new Java.Lang.IllegalStateException("commit already called");
            committed = true;
            return manager.Commit(this);
        }

        internal void Run(Activity activity)
        {
            foreach (var operation in operations) operation(activity);
        }
    }

    public class DialogFragment : Fragment
    {
        bool cancelable = true;

        public Dialog Dialog { get; private set; }

        public bool Cancelable
        {
            get => cancelable;
            set
            {
                cancelable = value;
                Dialog?.SetCancelable(value);
            }
        }

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity);

        public void Show(FragmentManager manager, string tag) => manager.BeginTransaction().Add(this, tag).Commit();

        public int Show(FragmentTransaction transaction, string tag) => transaction.Add(this, tag).Commit();

        /// <summary>The dialog is shown when the fragment starts (as DialogFragment.onStart does).</summary>
        public override void OnStart()
        {
            if (Dialog != null && !Dialog.IsShowing) Dialog.Show();
        }

        /// <summary>Closes the dialog, which removes this fragment.</summary>
        public virtual void Dismiss()
        {
            if (Dialog != null) Dialog.Dismiss();
            else FragmentManager?.BeginTransaction().Remove(this).Commit();
        }

        internal override void Add(Activity activity, ViewGroup container)
        {
            Activity = activity;
            OnCreate(null);
            Dialog = OnCreateDialog(null);
            View = OnCreateView(activity.LayoutInflater, null, null);
            if (View != null) Dialog.SetContentView(View);
            Dialog.SetCancelable(cancelable);
            Dialog.Owner = this;
        }

        internal override void Remove()
        {
            Dialog?.Hide();
            base.Remove();
        }
    }
}
