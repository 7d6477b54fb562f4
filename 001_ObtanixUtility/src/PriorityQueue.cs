using System;
using System.Collections.Generic;

namespace Obtanix.Utility
{
    /// <summary>
    ///  First-In-First-Out for non-comparable items in order of item priority.
    ///  This priority queue is optimized for a small number of entries (On the order of 32 entries).
    /// </summary>
    /// <typeparam name="T">The type of item to hold.  Any item added to the queue must not be null.</typeparam>
    public sealed class PriorityQueue<T>
    {
        /// <summary>
        /// Pairs an item with its priority; a lower number is served first.
        /// </summary>
        public struct Entry : IComparable<Entry>
        {
            private T _item;
            private int _priority; // Lower is higher priority

            public Entry(T item, int priority)
            {
                _item = item;
                _priority = priority;
            }

            public T Item
            {
                get { return _item; }
            }

            public int Priority
            {
                get { return _priority; }
            }

            public int CompareTo(Entry other)
            {
                // Subtraction can overflow for priorities far apart in sign.
                return _priority - other._priority;
            }
        }

        /// <summary>
        /// Initial list capacity; the list still grows past it.
        /// </summary>
        private const int Capacity = 31;
        public readonly List<Entry> _entries;

        public PriorityQueue()
        {
            _entries = new List<Entry>(Capacity);
        }

        public int Count
        {
            get { return _entries.Count; }
        }

        public T Dequeue()
        {
            if (_entries.Count < 1)
            {
                throw new InvalidOperationException("PriorityQueue is empty");
            }

            T entry = _entries[0].Item;
            // Removing the head shifts the rest of the list, which is acceptable for the few dozen
            // items this queue targets.
            _entries.RemoveAt(0);
            return entry;
        }

        /// <summary>
        /// Scans from the back and inserts after the last entry with an equal or lower number, so
        /// equal priorities leave first-in first-out. Example: priorities 1, 3, 3 and a new 3 go to
        /// the end; a new 2 goes after the 1.
        /// </summary>
        public void Enqueue(T item, int priority)
        {
            if (item == null)
            {
                throw new ArgumentNullException("Null item enqueued");
            }

            int insertIndex = _entries.Count - 1; // Index is off by one (remember we counted from zero)
                                                  // Work backwards through _entries storing in sorted index position
            while (true)
            {
                // Start of list reached.  Put new entry at beginning of list.
                if (insertIndex < 0)
                {
                    _entries.Insert(0, new Entry(item, priority));
                    break;
                }

                // Insert new entry into the list after the first entry found with a higher priority value.
                // If no higher priority values are found, then the new entry is inserted into the first position of _entries
                if (_entries[insertIndex].Priority <= priority)
                {
                    _entries.Insert(insertIndex + 1, new Entry(item, priority));
                    break;
                }

                insertIndex--;
            }
        }

        public void Clear()
        {
            _entries.Clear();
        }

        public void Remove(T item)
        {
            // Only the first matching entry is removed; matching uses the item's Equals.
            int index = _entries.FindIndex(entry => entry.Item.Equals(item));
            if (index >= 0)
            {
                _entries.RemoveAt(index);
            }
        }

        public void RemoveAll(Predicate<T> predicate)
        {
            _entries.RemoveAll(entry => predicate(entry.Item));
        }
    }
}
