namespace Lorviren.Cloud.Scaffolding
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;

    /// <summary>
    /// A class which adds item-level change notifications to .NET's 
    /// native ObservableCollection class. Works exactly like ObservableCollection but will trigger
    /// regular NotifyCollectionChanged events when item-level changes occur on items that implement
    /// INotifyPropertyChanged.
    /// </summary>
    /// <typeparam name="T">The type of item in the collection; must implement INotifyPropertyChanged</typeparam>
    public sealed class TrulyObservableCollection<T> : ObservableCollection<T>
        where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Constructor which simply wraps the base class' constructor
        /// </summary>
        public TrulyObservableCollection()
            : base()
        {
            // Subscribing to our own CollectionChanged is how item handlers get attached and
            // detached as items come and go.
            this.CollectionChanged += this.FullObservableCollectionCollectionChanged;
        }

        /// <summary>
        /// Constructor which takes an IEnumerable of T and adds each element to the collection
        /// </summary>
        /// <param name="pItems">A collection of items to add to the new collection</param>
        public TrulyObservableCollection(IEnumerable<T> pItems)
            : this()
        {
            // Items are added one at a time through Add so that each raises CollectionChanged and
            // gets its PropertyChanged handler attached.
            foreach (var item in pItems)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Catches CollectionChanged events from the base class, adds/removes event handlers
        /// from changed objects
        /// </summary>
        /// <param name="sender">The object causing the CollectionChanged event</param>
        /// <param name="e">The arguments for the CollectionChanged event</param>
        private void FullObservableCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //catches CollectionChanged events from the base class only
            //when items are added or removed
            if (e.NewItems != null)
            {
                // The cast cannot fail, because the generic constraint requires T to implement
                // INotifyPropertyChanged.
                foreach (object child in e.NewItems)
                {
                    ((INotifyPropertyChanged)child).PropertyChanged += this.ItemPropertyChanged;
                }
            }

            // Handlers on removed items are detached so that later edits to them no longer raise
            // events here. Clear raises Reset with no OldItems, so ClearItems detaches them first.
            if (e.OldItems != null)
            {
                foreach (object child in e.OldItems)
                {
                    ((INotifyPropertyChanged)child).PropertyChanged -= this.ItemPropertyChanged;
                }
            }
        }

        /// <summary>
        /// Detaches the handlers of the items that Clear removes, since its Reset event lists none.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.PropertyChanged -= this.ItemPropertyChanged;
            }
            base.ClearItems();
        }

        /// <summary>
        /// Extends default CollectionChanged handler. 
        /// Triggered by changes to properties on children, checks to see if a property on a child changes.
        /// </summary>
        /// <param name="sender">The object on which the property changed event was fired</param>
        /// <param name="e">The arguments for the property changed event</param>
        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            //fabricate CollectionChanged from base class, but fill in the Item changed field
            //so our subscribers can know what exactly changed
            var args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, sender, sender, this.IndexOf((T)sender));
            // This raises CollectionChanged again, but the Replace event carries the same item as
            // new and old. The handler therefore adds and then removes a subscription, leaving the
            // count unchanged.
            this.OnCollectionChanged(args);
        }
    }
}
