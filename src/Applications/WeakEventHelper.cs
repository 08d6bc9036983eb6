/*
 * Pairs each weak-event registration with a list entry holding its source and handler. The
 * two-argument removes undo one pair. The handler-only removes find every pair with that handler
 * and pass each to the two-argument overload, so manager registrations and lists stay in step.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Quest.Tuning.Common.Applications
{
    /// <summary>
    /// Listens to collection and property changes through WPF's weak event managers, so a source
    /// does not keep its listener alive, and remembers each source so that a handler can be taken
    /// off all of them at once.
    /// </summary>
    public class WeakEventHelper
    {
        /// <summary>
        /// One entry per AddWeakEventListener call; adding the same source and handler twice gives
        /// two entries.
        /// </summary>
        private readonly List<KeyValuePair<INotifyCollectionChanged, EventHandler<NotifyCollectionChangedEventArgs>>> FCollectionListeners =
            new List<KeyValuePair<INotifyCollectionChanged, EventHandler<NotifyCollectionChangedEventArgs>>>();

        private readonly List<KeyValuePair<INotifyPropertyChanged, EventHandler<PropertyChangedEventArgs>>> FPropertyListeners =
            new List<KeyValuePair<INotifyPropertyChanged, EventHandler<PropertyChangedEventArgs>>>();

        #region INotifyCollectionChanged

        public void AddWeakEventListener(INotifyCollectionChanged aSource, EventHandler<NotifyCollectionChangedEventArgs> aHandler)
        {
            CollectionChangedEventManager.AddHandler(aSource, aHandler);
            FCollectionListeners.Add(new KeyValuePair<INotifyCollectionChanged, EventHandler<NotifyCollectionChangedEventArgs>>(aSource, aHandler));
        }

        public void RemoveWeakEventListener(INotifyCollectionChanged aSource, EventHandler<NotifyCollectionChangedEventArgs> aHandler)
        {
            CollectionChangedEventManager.RemoveHandler(aSource, aHandler);
            // KeyValuePair equality compares source and handler with Equals, and delegates compare
            // by target and method; List.Remove drops only the first matching entry, so a pair
            // added twice needs two removals.
            FCollectionListeners.Remove(new KeyValuePair<INotifyCollectionChanged, EventHandler<NotifyCollectionChangedEventArgs>>(aSource, aHandler));
        }

        public void RemoveWeakEventListener(EventHandler<NotifyCollectionChangedEventArgs> aHandler)
        {
            // FindAll copies the matches into a new list, so removing from FCollectionListeners
            // inside the loop does not change the list being enumerated, which would throw.
            foreach (var listener in FCollectionListeners.FindAll(l => l.Value == aHandler))
            {
                RemoveWeakEventListener(listener.Key, listener.Value);
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public void AddWeakEventListener(INotifyPropertyChanged aSource, EventHandler<PropertyChangedEventArgs> aHandler)
        {
            // String.Empty as the property name makes the manager call the handler for a change of
            // any property.
            PropertyChangedEventManager.AddHandler(aSource, aHandler, String.Empty);
            FPropertyListeners.Add(new KeyValuePair<INotifyPropertyChanged, EventHandler<PropertyChangedEventArgs>>(aSource, aHandler));
        }

        public void RemoveWeakEventListener(INotifyPropertyChanged aSource, EventHandler<PropertyChangedEventArgs> aHandler)
        {
            // The same String.Empty name is needed here to remove the registration made in
            // AddWeakEventListener.
            PropertyChangedEventManager.RemoveHandler(aSource, aHandler, String.Empty);
            FPropertyListeners.Remove(new KeyValuePair<INotifyPropertyChanged, EventHandler<PropertyChangedEventArgs>>(aSource, aHandler));
        }

        public void RemoveWeakEventListener(EventHandler<PropertyChangedEventArgs> aHandler)
        {
            // Delegate == compares target and method, so a handler created anew from the same
            // method on the same object still matches.
            foreach (var listener in FPropertyListeners.FindAll(l => l.Value == aHandler))
            {
                RemoveWeakEventListener(listener.Key, listener.Value);
            }
        }

        #endregion
    }
}
