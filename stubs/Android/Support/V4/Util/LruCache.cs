// Stand-in of Android.Support.V4.Util.LruCache: a size-bounded cache that drops the least recently used entries.
using System.Collections.Generic;

namespace Android.Support.V4.Util
{
    public class LruCache : Java.Lang.Object
    {
        private readonly object _lock = new object();
        private readonly LinkedList<KeyValuePair<Java.Lang.Object, Java.Lang.Object>> _order = new LinkedList<KeyValuePair<Java.Lang.Object, Java.Lang.Object>>();
        private readonly Dictionary<Java.Lang.Object, LinkedListNode<KeyValuePair<Java.Lang.Object, Java.Lang.Object>>> _map = new Dictionary<Java.Lang.Object, LinkedListNode<KeyValuePair<Java.Lang.Object, Java.Lang.Object>>>();
        private readonly int _maxSize;
        private int _size;

        public LruCache(int maxSize)
        {
            if (maxSize <= 0)
            {
                throw new System.ArgumentException("maxSize <= 0");
            }
            _maxSize = maxSize;
        }

        public Java.Lang.Object Get(Java.Lang.Object key)
        {
            if (key == null)
            {
                throw new System.ArgumentNullException(nameof(key));
            }
            lock (_lock)
            {
                if (!_map.TryGetValue(key, out var node))
                {
                    // A miss returns null at once; the library first offers the key to an
                    // overridable Create hook, which this stub lacks.
                    return null;
                }
                _order.Remove(node);
                _order.AddLast(node);
                return node.Value.Value;
            }
        }

        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
        {
            if (key == null || value == null)
            {
                throw new System.ArgumentNullException(key == null ? nameof(key) : nameof(value));
            }
            Java.Lang.Object previous = null;
            lock (_lock)
            {
                _size += SafeSizeOf(key, value);
                if (_map.TryGetValue(key, out var old))
                {
                    previous = old.Value.Value;
                    _size -= SafeSizeOf(key, previous);
                    _order.Remove(old);
                }
                var node = _order.AddLast(new KeyValuePair<Java.Lang.Object, Java.Lang.Object>(key, value));
                _map[key] = node;
            }
            TrimToSize(_maxSize);
            return previous;
        }

        public void EvictAll()
        {
            TrimToSize(-1);
        }

        private void TrimToSize(int maxSize)
        {
            lock (_lock)
            {
                // The loop stops when the list empties, where the library throws if the size
                // bookkeeping is inconsistent; no EntryRemoved callback is raised for evicted or
                // replaced entries.
                while (_size > maxSize && _order.First != null)
                {
                    var eldest = _order.First;
                    _order.RemoveFirst();
                    _map.Remove(eldest.Value.Key);
                    _size -= SafeSizeOf(eldest.Value.Key, eldest.Value.Value);
                }
            }
        }

        private int SafeSizeOf(Java.Lang.Object key, Java.Lang.Object value)
        {
            int result = SizeOf(key, value);
            if (result < 0)
            {
                throw new System.InvalidOperationException("Negative size: " + key + "=" + value);
            }
            return result;
        }

        protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
        {
            return 1;
        }
    }
}
