/*
 * A thread-safe queue over a List, in which Push inserts at index 0 and Pull removes from the end.
 * Items leave in the order they arrived, and index 0 always holds the most recent push. Every
 * member locks the public SyncRoot, and callers can lock it too to make several calls one atomic
 * step. Pull throws on an empty queue, while the two OrDefault getters return default(T).
 */
using System;
using System.Collections.Generic;

namespace RenleRix.LawyerReadDigitalDossier.Client.Pipeline
{
    /// <summary>
    /// 【类名】LycanQueue
    /// 【功能】队列：从头部推入，从尾部弹出，先进先出；索引 0 为头部（最后推入的值）
    /// </summary>
    public class LycanQueue<T> : ILycanQueue<T>
    {
        private readonly List<T> _items;

        public LycanQueue()
        {
            _items = new List<T>();
            SyncRoot = new object();
        }

        public LycanQueue(int capacity)
        {
            // A negative capacity is clamped to 0 because the List constructor throws
            // ArgumentOutOfRangeException for negative values.
            _items = new List<T>(capacity < 0 ? 0 : capacity);
            SyncRoot = new object();
        }

        public object SyncRoot { get; private set; }

        public int Length
        {
            get
            {
                lock (SyncRoot)
                {
                    return _items.Count;
                }
            }
        }

        public T this[int index]
        {
            get
            {
                lock (SyncRoot)
                {
                    return _items[index];
                }
            }
        }

        public bool IsEmpty()
        {
            // Length takes and releases its own lock, so another thread can change the count
            // before the caller acts; to check and then Pull atomically, hold SyncRoot around
            // both.
            return Length == 0;
        }

        public void Push(T item)
        {
            lock (SyncRoot)
            {
                // Inserting at 0 shifts every existing item, so a push costs time in proportion to
                // Length; Push(a) then Push(b) gives [b, a].
                _items.Insert(0, item);
            }
        }

        public T Pull()
        {
            lock (SyncRoot)
            {
                if (_items.Count == 0)
                    throw new InvalidOperationException("队列为空。");
                // The tail is the oldest item: with [b, a] after Push(a), Push(b), Pull returns a
                // and leaves [b].
                var item = _items[_items.Count - 1];
                _items.RemoveAt(_items.Count - 1);
                return item;
            }
        }

        public T GetFirstOrDefault()
        {
            lock (SyncRoot)
            {
                return _items.Count == 0 ? default(T) : _items[0];
            }
        }

        public T GetLastOrDefault()
        {
            lock (SyncRoot)
            {
                return _items.Count == 0 ? default(T) : _items[_items.Count - 1];
            }
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                _items.Clear();
            }
        }
    }
}
