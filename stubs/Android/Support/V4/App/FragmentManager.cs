// Stand-in of Android.Support.V4.App.FragmentManager and FragmentTransaction: transactions run on the stand-in device's main looper and move fragments to their host activity's state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;

namespace Android.Support.V4.App
{
    public abstract class FragmentManager : Java.Lang.Object
    {
        protected FragmentManager()
        {
        }

        public abstract FragmentTransaction BeginTransaction();

        public abstract Fragment FindFragmentByTag(string tag);

        public abstract Fragment FindFragmentById(int id);


        public abstract IList<Fragment> Fragments { get; }


        public abstract bool ExecutePendingTransactions();

        public abstract void PopBackStack();

        public abstract bool PopBackStackImmediate();
    }

    public abstract class FragmentTransaction : Java.Lang.Object
    {
        protected FragmentTransaction()
        {
        }

        public abstract FragmentTransaction Add(Fragment fragment, string tag);

        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment);

        public abstract FragmentTransaction Add(int containerViewId, Fragment fragment, string tag);

        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment);

        public abstract FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag);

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
        private int _nextIndex;

        internal int HostState = Fragment.Initializing;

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
            for (int i = _added.Count - 1; i >= 0; i--)
            {
                if (_added[i].Tag == tag)
                {
                    return _added[i];
                }
            }
            foreach (var record in _backStack)
            {
                foreach (var op in record.Ops)
                {
                    if (op.Fragment.Tag == tag)
                    {
                        return op.Fragment;
                    }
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


        internal int Enqueue(BackStackRecord record)
        {
            lock (_lock)
            {
                _pending.Add(record);
                if (record.AddedToBackStack)
                {
                    record.Index = _nextIndex++;
                }
            }
            Android.Runtime.DeviceHost.Post(() => ExecutePendingTransactions());
            return record.AddedToBackStack ? record.Index : -1;
        }


        public override bool ExecutePendingTransactions()
        {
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
                Run(next, false);
                didSomething = true;
            }
            return didSomething;
        }

        public override void PopBackStack()
        {
            Android.Runtime.DeviceHost.Post(() => PopBackStackImmediate());
        }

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

        private void Run(BackStackRecord record, bool pop)
        {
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
                        case OpCommand.Add:
                            if (pop) RemoveFragment(op.Fragment); else AddFragment(op.Fragment);
                            break;
                        case OpCommand.Remove:
                            if (pop) AddFragment(op.Fragment); else RemoveFragment(op.Fragment);
                            break;
                        case OpCommand.Replace:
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
                                    RemoveFragment(old);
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
            fragment.Added = true;
            fragment.Removing = false;
            MoveToState(fragment, HostState);
        }

        private void RemoveFragment(Fragment fragment)
        {
            if (!_added.Remove(fragment))
            {
                return;
            }
            fragment.Removing = true;
            fragment.Added = false;
            MoveToState(fragment, Fragment.Initializing);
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
            HostState = state;
            foreach (var fragment in _added.ToList())
            {
                if (_added.Contains(fragment))
                {
                    MoveToState(fragment, state);
                }
            }
        }
    }

    internal enum OpCommand
    {
        Add,
        Remove,
        Replace,
    }

    internal sealed class Op
    {
        public OpCommand Command;
        public Fragment Fragment;
        public List<Fragment> Replaced = new List<Fragment>();
    }

    internal sealed class BackStackRecord : FragmentTransaction
    {
        private readonly FragmentManagerImpl _manager;
        private bool _committed;

        internal readonly List<Op> Ops = new List<Op>();
        internal bool AddedToBackStack;
        internal string Name;
        internal int Index = -1;

        internal BackStackRecord(FragmentManagerImpl manager)
        {
            _manager = manager;
        }

        private FragmentTransaction DoOp(OpCommand command, int containerViewId, Fragment fragment, string tag)
        {
            if (command != OpCommand.Remove)
            {
                fragment.Manager = _manager;
                if (tag != null)
                {
                    fragment.Tag = tag;
                }
                if (containerViewId != 0)
                {
                    fragment.ContainerId = containerViewId;
                }
            }
            Ops.Add(new Op { Command = command, Fragment = fragment });
            return this;
        }

        public override FragmentTransaction Add(Fragment fragment, string tag)
        {
            return DoOp(OpCommand.Add, 0, fragment, tag);
        }

        public override FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            return DoOp(OpCommand.Add, containerViewId, fragment, null);
        }

        public override FragmentTransaction Add(int containerViewId, Fragment fragment, string tag)
        {
            return DoOp(OpCommand.Add, containerViewId, fragment, tag);
        }

        public override FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            return DoOp(OpCommand.Replace, containerViewId, fragment, null);
        }

        public override FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            return DoOp(OpCommand.Replace, containerViewId, fragment, tag);
        }

        public override FragmentTransaction Remove(Fragment fragment)
        {
            return DoOp(OpCommand.Remove, 0, fragment, null);
        }

        public override FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            Name = name;
            return this;
        }



        private void CheckNotCommitted()
        {
            if (_committed)
            {
                throw new InvalidOperationException("commit already called");
            }
            _committed = true;
        }

        public override int Commit()
        {
            CheckNotCommitted();
            return _manager.Enqueue(this);
        }

        public override int CommitAllowingStateLoss()
        {
            return Commit();
        }

    }
}
