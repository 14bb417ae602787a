/*
 * Observable collection that also raises CollectionChanged, as a Reset, whenever any contained
 * item raises PropertyChanged, and forwards that change through ItemPropertyChanged. Item
 * subscriptions follow membership. Constructor items are hooked directly, later adds and removes
 * are hooked through the CollectionChanged handler, and ClearItems unhooks everything first.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;

namespace AskGoogleHome
{
    public class TrulyObservableCollection<T> : ObservableCollection<T>
        where T : INotifyPropertyChanged
    {
        public TrulyObservableCollection()
        {
            CollectionChanged += TrulyObservableCollection_CollectionChanged;
        }

        public TrulyObservableCollection(System.Collections.Generic.IEnumerable<T> items)
            : base(items)
        {
            // The base constructor fills the collection before this handler is attached, so those
            // items are hooked here.
            CollectionChanged += TrulyObservableCollection_CollectionChanged;
            foreach (T item in this)
            {
                item.PropertyChanged += item_PropertyChanged;
            }
        }

        /// <summary>
        /// A Reset raised by item_PropertyChanged also arrives here with no new or old items, so
        /// subscriptions are left as they are.
        /// </summary>
        private void TrulyObservableCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (Object item in e.NewItems)
                {
                    ((T)item).PropertyChanged += item_PropertyChanged;
                }
            }
            if (e.OldItems != null)
            {
                foreach (Object item in e.OldItems)
                {
                    ((T)item).PropertyChanged -= item_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Clear raises Reset with no OldItems, so the items are unsubscribed here first.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.PropertyChanged -= item_PropertyChanged;
            }
            base.ClearItems();
        }

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reset makes bound views refresh the whole list. Listeners needing the item and
            // property name use ItemPropertyChanged instead.
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);

            OnCollectionChanged(args);
            if (ItemPropertyChanged != null)
            {
                ItemPropertyChanged(sender, e);
            }
        }

        public event PropertyChangedEventHandler ItemPropertyChanged;
    }
}
