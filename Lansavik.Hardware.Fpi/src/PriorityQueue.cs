using System;
using System.Collections.Generic;

namespace Lansavik.Hardware.Fpi
{
    /// <summary>
    /// A queue whose head is the item of greatest priority for its comparer; items of equal
    /// priority leave in the order they came.
    /// </summary>
    public class PriorityQueue<TValue, TPriority>
    {
        public struct Item
        {
            public TValue Value;
            public TPriority Priority;
        }

        private readonly List<Item> items = new List<Item>();
        private readonly IComparer<TPriority> comparer;

        public PriorityQueue(IComparer<TPriority> comparer)
        {
            this.comparer = comparer;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Enqueue(TValue value, TPriority priority)
        {
            int index = items.FindIndex(item => comparer.Compare(item.Priority, priority) < 0);
            items.Insert(index < 0 ? items.Count : index, new Item { Value = value, Priority = priority });
        }

        public Item Peek()
        {
            if (items.Count == 0)
                throw new InvalidOperationException("The queue is empty.");
            return items[0];
        }

        public Item Dequeue()
        {
            Item head = Peek();
            items.RemoveAt(0);
            return head;
        }

        public bool Contains(TValue value)
        {
            return items.Exists(item => EqualityComparer<TValue>.Default.Equals(item.Value, value));
        }

        public bool Remove(TValue value)
        {
            return items.RemoveAll(item => EqualityComparer<TValue>.Default.Equals(item.Value, value)) > 0;
        }
    }

    /// <summary>
    /// Orders in reverse of the default order, so that a PriorityQueue puts its smallest
    /// priority at the head.
    /// </summary>
    public class ReverseComparer<T> : IComparer<T>
    {
        public int Compare(T x, T y)
        {
            return Comparer<T>.Default.Compare(y, x);
        }
    }
}
