/*
 * Extends ObservableCollection so that a batch of adds or removes raises one CollectionChanged
 * Reset instead of one event per item. A shared flag turns the override into a no-op while a batch
 * runs. Each range method sets the flag, does its item operations, clears the flag and then raises
 * Reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace Shared.Other
{
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        private bool _suppressNotification;

        public bool SuppressNotification
        {
            get { return _suppressNotification; }
            set { _suppressNotification = value; }
        }

        /// <summary>
        /// While the flag is set, change events are dropped rather than queued, so listeners only
        /// learn of the batch through the Reset that follows.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!_suppressNotification)
                base.OnCollectionChanged(e);
        }

        public void AddRange(IEnumerable<T> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            _suppressNotification = true;

            foreach (T item in list)
            {
                Add(item);
            }
            _suppressNotification = false;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void RemoveRange(IEnumerable<T> list)
        {
            if (list == null)
                throw new ArgumentNullException("list");

            _suppressNotification = true;

            foreach (T item in list)
            {
                // Remove takes out the first equal item and ignores items that are not present. A
                // value listed twice removes two copies only if two exist.
                Remove(item);
            }
            _suppressNotification = false;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void ReplaceRange(IEnumerable<T> remove, IEnumerable<T> add)
        {
            if (remove == null)
                throw new ArgumentNullException("remove");

            if (add == null)
                throw new ArgumentNullException("add");

            _suppressNotification = true;

            foreach (T item in remove)
            {
                Remove(item);
            }

            foreach (T item in add)
            {
                Add(item);
            }

            _suppressNotification = false;
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Lets callers that set SuppressNotification themselves publish their batch with a single
        /// Reset.
        /// </summary>
        public void Notify()
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
