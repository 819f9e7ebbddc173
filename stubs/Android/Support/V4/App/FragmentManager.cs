// Stand-in of Android.Support.V4.App.FragmentManager and FragmentTransaction: transactions run on the stand-in device's main looper and move fragments to their host activity's state.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Support.V4.App
{
    public abstract class FragmentManager : Java.Lang.Object
    {
        public abstract FragmentTransaction BeginTransaction();

        public abstract Fragment FindFragmentByTag(string tag);

        public abstract Fragment FindFragmentById(int id);

        public abstract IList<Fragment> Fragments { get; }

        public abstract bool ExecutePendingTransactions();

        public abstract bool PopBackStackImmediate();
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        public abstract FragmentTransaction Add(Fragment fragment, string tag);

        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment);

        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment, string tag);

        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment);

        public abstract FragmentTransaction Remove(Fragment fragment);

        public abstract FragmentTransaction AddToBackStack(string name);

        public abstract int Commit();

        public abstract int CommitAllowingStateLoss();
    }

    internal sealed class FragmentManagerImpl : FragmentManager
    {
        private readonly FragmentActivity _host;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<BackStackRecord> _pending = new List<BackStackRecord>();
        private readonly List<BackStackRecord> _backStack = new List<BackStackRecord>();
        private readonly object _lock = new object();
        private bool _executing;
        private int _hostState = Fragment.Initializing;

        internal FragmentManagerImpl(FragmentActivity host)
        {
            _host = host;
        }

        public override FragmentTransaction BeginTransaction()
        {
            return new BackStackRecord(this);
        }

        public override Fragment FindFragmentByTag(string tag)
        {
            if (tag == null)
            {
                return null;
            }
            // Only added fragments are searched. The support library also finds a fragment taken
            // off by a transaction that is still on the back stack.
            for (int i = _added.Count - 1; i >= 0; i--)
            {
                if (_added[i].Tag == tag)
                {
                    return _added[i];
                }
            }
            return null;
        }

        public override Fragment FindFragmentById(int id)
        {
            for (int i = _added.Count - 1; i >= 0; i--)
            {
                if (_added[i].ContainerId == id)
                {
                    return _added[i];
                }
            }
            return null;
        }

        public override IList<Fragment> Fragments => _added.ToList();

        // As on a phone, a commit is carried out on the main looper, not at once.
        internal int Enqueue(BackStackRecord record)
        {
            lock (_lock)
            {
                _pending.Add(record);
            }
            Android.Runtime.DeviceHost.Post(() => ExecutePendingTransactions());
            // Always -1, even for a transaction added to the back stack, whereas the support
            // library returns its back stack entry id in that case.
            return -1;
        }

        public override bool ExecutePendingTransactions()
        {
            // A nested call just returns false. The support library throws IllegalStateException
            // when this is called while it is already executing transactions.
            if (_executing)
            {
                return false;
            }
            bool didSomething = false;
            while (true)
            {
                BackStackRecord next;
                lock (_lock)
                {
                    if (_pending.Count == 0)
                    {
                        break;
                    }
                    next = _pending[0];
                    _pending.RemoveAt(0);
                }
                Run(next);
                didSomething = true;
            }
            return didSomething;
        }

        // Back pops the last transaction that was added to the back stack.
        public override bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (_backStack.Count == 0)
            {
                return false;
            }
            var record = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            Run(record, true);
            return true;
        }

        private void Run(BackStackRecord record, bool pop = false)
        {
            // Once the host is destroyed, the transaction is dropped without error, whereas the
            // support library throws at commit once the activity has been destroyed.
            if (_host.FragmentsDestroyed)
            {
                return;
            }
            _executing = true;
            try
            {
                var ops = pop ? Enumerable.Reverse(record.Ops).ToList() : record.Ops;
                foreach (var op in ops)
                {
                    switch (op.Command)
                    {
                        case BackStackRecord.Command.Add:
                            if (pop) RemoveFragment(op.Fragment); else AddFragment(op.Fragment);
                            break;
                        case BackStackRecord.Command.Remove:
                            if (pop) AddFragment(op.Fragment); else RemoveFragment(op.Fragment, record.AddedToBackStack);
                            break;
                        case BackStackRecord.Command.Replace:
                            if (pop)
                            {
                                RemoveFragment(op.Fragment);
                                foreach (var old in op.Replaced)
                                {
                                    AddFragment(old);
                                }
                            }
                            else
                            {
                                op.Replaced = _added.Where(f => f.ContainerId == op.Fragment.ContainerId && f != op.Fragment).ToList();
                                foreach (var old in op.Replaced)
                                {
                                    RemoveFragment(old, record.AddedToBackStack);
                                }
                                AddFragment(op.Fragment);
                            }
                            break;
                    }
                }
                if (!pop && record.AddedToBackStack)
                {
                    _backStack.Add(record);
                }
            }
            finally
            {
                _executing = false;
            }
        }

        private void AddFragment(Fragment fragment)
        {
            if (_added.Contains(fragment))
            {
                return;
            }
            _added.Add(fragment);
            fragment.Manager = this;
            MoveToState(fragment, _hostState);
        }

        // A fragment taken off by a transaction on the back stack keeps its instance state (only its view goes).
        private void RemoveFragment(Fragment fragment, bool keptOnBackStack = false)
        {
            if (!_added.Remove(fragment))
            {
                return;
            }
            MoveToState(fragment, keptOnBackStack ? Math.Min(fragment.State, Fragment.Created) : Fragment.Initializing);
        }

        private void MoveToState(Fragment fragment, int target)
        {
            while (fragment.State < target)
            {
                fragment.StepUp(_host);
            }
            while (fragment.State > target)
            {
                fragment.StepDown();
            }
        }

        // Called by the host activity as it moves through its own lifecycle.
        internal void DispatchState(int state)
        {
            _hostState = state;
            foreach (var fragment in _added.ToList())
            {
                if (_added.Contains(fragment))
                {
                    MoveToState(fragment, state);
                }
            }
        }
    }

    internal sealed class BackStackRecord : FragmentTransaction
    {
        internal enum Command
        {
            Add,
            Remove,
            Replace,
        }

        internal sealed class Op
        {
            public Command Command;
            public Fragment Fragment;
            public List<Fragment> Replaced = new List<Fragment>();
        }

        private readonly FragmentManagerImpl _manager;
        private bool _committed;

        internal readonly List<Op> Ops = new List<Op>();
        internal bool AddedToBackStack;

        internal BackStackRecord(FragmentManagerImpl manager)
        {
            _manager = manager;
        }

        private FragmentTransaction DoAdd(int containerViewId, Fragment fragment, string tag, Command command = Command.Add)
        {
            fragment.Manager = _manager;
            // A new tag or container id simply overwrites the old one. The support library throws
            // IllegalStateException when a fragment's tag or container id would change.
            if (tag != null)
            {
                fragment.Tag = tag;
            }
            if (containerViewId != 0)
            {
                fragment.ContainerId = containerViewId;
            }
            Ops.Add(new Op { Command = command, Fragment = fragment });
            return this;
        }

        public override FragmentTransaction Add(Fragment fragment, string tag)
        {
            return DoAdd(0, fragment, tag);
        }

        public override FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return DoAdd(containerViewId, fragment, null);
        }

        public override FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            return DoAdd(containerViewId, fragment, tag);
        }

        public override FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            return DoAdd(containerViewId, fragment, null, Command.Replace);
        }

        public override FragmentTransaction Remove(Fragment fragment)
        {
            Ops.Add(new Op { Command = Command.Remove, Fragment = fragment });
            return this;
        }

        public override FragmentTransaction AddToBackStack(string name)
        {
            // The name is dropped, so no back stack entry can be found or popped by it.
            AddedToBackStack = true;
            return this;
        }

        public override int Commit()
        {
            // No saved-state check is made, so Commit never throws for state loss as the support
            // library's does after OnSaveInstanceState.
            if (_committed)
            {
                throw new InvalidOperationException("commit already called");
            }
            _committed = true;
            return _manager.Enqueue(this);
        }

        public override int CommitAllowingStateLoss()
        {
            return Commit();
        }
    }
}
