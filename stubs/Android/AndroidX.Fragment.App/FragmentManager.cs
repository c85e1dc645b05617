// Stand-in for AndroidX.Fragment.App.FragmentManager and FragmentTransaction (AndroidX): transactions are committed
// to the main thread and run the fragment lifecycle, putting each fragment's view into its container.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using StandIn;
using ActivityState = Android.App.Activity.State;

namespace AndroidX.Fragment.App
{
    public partial class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        readonly List<Fragment> added = new List<Fragment>();
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
        int nextId;

        internal FragmentManager(FragmentActivity activity)
        {
            this.activity = activity;
        }

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public IList<Fragment> Fragments => added.ToList();

        public int BackStackEntryCount => backStack.Count;

        internal bool IsAdded(Fragment fragment) => added.Contains(fragment);

        internal int Enqueue(FragmentTransaction transaction)
        {
            lock (pending)
                pending.Add(transaction);
            Phone.Require().Loop.Enqueue(() => ExecutePendingTransactions());
            // This stub returns a running count even when the transaction is not on the back
            // stack, while AndroidX Commit returns the back stack entry's id, or a negative number
            // otherwise.
            return nextId++;
        }

        public bool ExecutePendingTransactions()
        {
            bool any = false;
            while (true)
            {
                FragmentTransaction next;
                lock (pending)
                {
                    if (pending.Count == 0)
                        return any;
                    next = pending[0];
                    pending.RemoveAt(0);
                }
                Execute(next);
                any = true;
            }
        }

        void Execute(FragmentTransaction t)
        {
            foreach (var op in t.Ops)
            {
                switch (op.Kind)
                {
                    case FragmentTransaction.OpKind.Add:
                        Add(op.Fragment, op.ContainerId, op.Tag);
                        t.Added.Add(op.Fragment);
                        break;
                    case FragmentTransaction.OpKind.Replace:
                        foreach (var old in added.Where(f => f.ContainerId == op.ContainerId && f != op.Fragment).ToList())
                        {
                            Remove(old, t.ToBackStack);
                            t.Removed.Add(old);
                        }
                        if (!added.Contains(op.Fragment))
                        {
                            Add(op.Fragment, op.ContainerId, op.Tag);
                            t.Added.Add(op.Fragment);
                        }
                        break;
                    case FragmentTransaction.OpKind.Remove:
                        if (added.Contains(op.Fragment))
                        {
                            Remove(op.Fragment, t.ToBackStack);
                            t.Removed.Add(op.Fragment);
                        }
                        break;
                    case FragmentTransaction.OpKind.Hide:
                        SetHidden(op.Fragment, true);
                        break;
                    case FragmentTransaction.OpKind.Show:
                        SetHidden(op.Fragment, false);
                        break;
                }
            }
            if (t.ToBackStack)
                backStack.Add(t);
        }

        void Add(Fragment fragment, int containerId, string tag)
        {
            if (added.Contains(fragment))
                throw new InvalidOperationException("Fragment already added: " + fragment);
            fragment.ContainerId = containerId;
            if (tag != null)
                fragment.Tag = tag;
            fragment.Activity = activity;
            added.Add(fragment);
            MoveToState(fragment, Target(activity.LifeState));
            activity.InvalidateOptionsMenu();
        }

        void Remove(Fragment fragment, bool keep)
        {
            added.Remove(fragment);
            MoveToState(fragment, keep ? Fragment.State.Created : Fragment.State.None);
            if (!keep)
                fragment.Activity = null;
            activity.InvalidateOptionsMenu();
        }

        void SetHidden(Fragment fragment, bool hidden)
        {
            if (fragment.IsHidden == hidden)
                return;
            fragment.IsHidden = hidden;
            if (fragment.View != null)
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            fragment.OnHiddenChanged(hidden);
            activity.InvalidateOptionsMenu();
        }

        static Fragment.State Target(ActivityState state)
        {
            switch (state)
            {
                case ActivityState.Created:
                case ActivityState.Stopped:
                    return Fragment.State.ViewCreated;
                case ActivityState.Started:
                case ActivityState.Paused:
                    return Fragment.State.Started;
                case ActivityState.Resumed:
                    return Fragment.State.Resumed;
                case ActivityState.Destroyed:
                    return Fragment.State.None;
                default:
                    return Fragment.State.Created;
            }
        }

        void MoveToState(Fragment f, Fragment.State target)
        {
            if (f.LifeState < Fragment.State.Created && target >= Fragment.State.Created)
            {
                f.OnAttach(activity);
                // This stub always passes null because it never saves or restores fragment state,
                // while AndroidX passes the saved Bundle when the fragment is recreated.
                f.OnCreate(null);
                f.LifeState = Fragment.State.Created;
            }
            if (f.LifeState < Fragment.State.ViewCreated && target >= Fragment.State.ViewCreated)
            {
                ViewGroup container = null;
                if (f.ContainerId != 0)
                {
                    container = activity.FindViewById(f.ContainerId) as ViewGroup;
                    if (container == null)
                        throw new ArgumentException($"No view found for id 0x{f.ContainerId:x} ({Phone.Require().Res.IdName(f.ContainerId)}) for fragment {f}");
                }
                var view = f.OnCreateView(LayoutInflater.From(activity), container, null);
                f.View = view;
                if (view != null)
                {
                    if (view.Parent == null)
                        container?.AddView(view);
                    if (f.IsHidden)
                        view.Visibility = ViewStates.Gone;
                    f.OnViewCreated(view, null);
                }
                f.OnActivityCreated(null);
                f.LifeState = Fragment.State.ViewCreated;
            }
            if (f.LifeState < Fragment.State.Started && target >= Fragment.State.Started)
            {
                f.OnStart();
                f.LifeState = Fragment.State.Started;
            }
            if (f.LifeState < Fragment.State.Resumed && target >= Fragment.State.Resumed)
            {
                f.OnResume();
                f.LifeState = Fragment.State.Resumed;
            }
            if (f.LifeState == Fragment.State.Resumed && target < Fragment.State.Resumed)
            {
                f.OnPause();
                f.LifeState = Fragment.State.Started;
            }
            if (f.LifeState == Fragment.State.Started && target < Fragment.State.Started)
            {
                f.OnStop();
                f.LifeState = Fragment.State.ViewCreated;
            }
            if (f.LifeState == Fragment.State.ViewCreated && target < Fragment.State.ViewCreated)
            {
                f.OnDestroyView();
                (f.View?.Parent as ViewGroup)?.RemoveView(f.View);
                f.View = null;
                f.LifeState = Fragment.State.Created;
            }
            if (f.LifeState == Fragment.State.Created && target < Fragment.State.Created)
            {
                f.OnDestroy();
                f.OnDetach();
                f.LifeState = Fragment.State.None;
            }
        }

        internal void DispatchActivityState(ActivityState state)
        {
            var target = Target(state);
            foreach (var f in added.ToList())
                MoveToState(f, target);
            if (state == ActivityState.Destroyed)
            {
                foreach (var f in added)
                    f.Activity = null;
                added.Clear();
            }
        }

        IEnumerable<Fragment> MenuFragments() => added.Where(f => !f.IsHidden && f.HasOptionsMenu && f.MenuVisibility && f.LifeState >= Fragment.State.Created).ToList();

        internal bool DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            bool show = false;
            var list = MenuFragments().ToList();
            foreach (var f in list)
            {
                f.OnCreateOptionsMenu(menu, inflater);
                show = true;
            }
            foreach (var f in list)
                f.OnPrepareOptionsMenu(menu);
            return show;
        }

        internal bool DispatchOptionsItemSelected(IMenuItem item)
        {
            foreach (var f in MenuFragments())
            {
                if (f.OnOptionsItemSelected(item))
                    return true;
            }
            return false;
        }

        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (backStack.Count == 0)
                return false;
            var t = backStack[backStack.Count - 1];
            backStack.RemoveAt(backStack.Count - 1);
            foreach (var f in t.Added.AsEnumerable().Reverse())
            {
                if (added.Contains(f))
                    Remove(f, false);
            }
            foreach (var f in t.Removed)
            {
                if (!added.Contains(f))
                    Add(f, f.ContainerId, f.Tag);
            }
            foreach (var op in t.Ops.Where(o => o.Kind == FragmentTransaction.OpKind.Hide || o.Kind == FragmentTransaction.OpKind.Show))
                SetHidden(op.Fragment, op.Kind == FragmentTransaction.OpKind.Show);
            return true;
        }
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        internal enum OpKind { Add, Replace, Remove, Hide, Show }

        internal readonly List<(OpKind Kind, int ContainerId, Fragment Fragment, string Tag)> Ops = new List<(OpKind, int, Fragment, string)>();
        internal readonly List<Fragment> Added = new List<Fragment>();
        internal readonly List<Fragment> Removed = new List<Fragment>();
        internal bool ToBackStack;
        readonly FragmentManager manager;
        bool committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            this.manager = manager;
        }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            Ops.Add((OpKind.Add, containerViewId, fragment, tag));
            return this;
        }

        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            Ops.Add((OpKind.Replace, containerViewId, fragment, tag));
            return this;
        }

        public FragmentTransaction Remove(Fragment fragment)
        {
            Ops.Add((OpKind.Remove, 0, fragment, null));
            return this;
        }

        public FragmentTransaction Hide(Fragment fragment)
        {
            Ops.Add((OpKind.Hide, 0, fragment, null));
            return this;
        }

        public FragmentTransaction Show(Fragment fragment)
        {
            Ops.Add((OpKind.Show, 0, fragment, null));
            return this;
        }

        /// <summary>
        /// This stub ignores the animations, while AndroidX plays them as fragments enter and exit.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction AddToBackStack(string name)
        {
            // This stub drops the name, unlike AndroidX, which keeps it on the back stack entry.
            ToBackStack = true;
            return this;
        }

        void MarkCommitted()
        {
            if (committed)
                throw new InvalidOperationException("commit already called");
            committed = true;
        }

        /// <summary>Runs the transaction on the main thread, after what is queued there now.</summary>
        public int Commit()
        {
            // This stub has no state-loss check, while AndroidX Commit throws once the activity
            // has saved its instance state.
            MarkCommitted();
            return manager.Enqueue(this);
        }
    }
}
