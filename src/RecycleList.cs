using System;
using System.Collections;
using System.Collections.Generic;


namespace Legends
{
    /// <summary>
    /// A recyclable list
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class RecycleList<T> : IEnumerable, IDisposable
    {
        private List<T> _items;

        /// <summary>
        /// Initializes the system.
        /// </summary>
        public RecycleList()
        {
            _items = new List<T>();
        }

        /// <summary>
        /// Get the list of items
        /// </summary>
        protected List<T> Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Get the item count
        /// </summary>
        public int Count
        {
            get
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// Dispose all resources
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Get an enumerator for this recycletype
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Get the next item in the list
        /// </summary>
        /// <returns></returns>
        public T GetNext()
        {
            // Returns default(T) when the list is empty, and otherwise returns the first item
            // without removing it.
            T item = default(T);

            if (_items.Count > 0)
            {
                item = _items[0];
            }

            return item;
        }

        /// <summary>
        /// Adds an item
        /// </summary>
        /// <param name="item"></param>
        public void Add(T item)
        {
            _items.Add(item);
        }

        public bool Remove(T item)
        {
            // Removes only the first matching item and returns false if there is none.
            return _items.Remove(item);
        }

        /// <summary>
        /// Clear all the items
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        /// <summary>
        /// Disposing resources from the list.
        /// </summary>
        /// <param name="all">try to dispose all resources or just some</param>
        protected virtual void Dispose(bool all)
        {
            // After disposal _items is null, so every member except Dispose throws.
            if (_items != null)
            {
                _items.Clear();
                _items = null;
            }
        }

        /// <summary>
        /// The finalizer only clears managed references and does not dispose the items themselves.
        /// </summary>
        ~RecycleList()
        {
            Dispose(false);
        }
    }
}
