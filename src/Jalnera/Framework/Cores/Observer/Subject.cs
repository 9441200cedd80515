/*
 * Observer subject that keeps a list of observers and a multicast delegate in step. Register adds
 * to both, UnRegister removes from both, and Notify invokes the delegate so each registered
 * observer's Notify runs in registration order. After Dispose the list is null, so Register and
 * UnRegister return early, HasObserver reports false and Notify does nothing.
 */
using System.Collections.Generic;

namespace Jalnera.Framework.Cores.Observer
{
    using Jalnera.Framework.Interfaces;
    using UnityEngine;

    public class Subject : ISubject
    {
        protected List<IObserver> mObservers = null;
        private int mName = 0;
        private ObserverNotify mObserverDelegate = null;

        public Subject(int name)
        {
            mName = name;
            mObservers = new List<IObserver>();
            mObserverDelegate = null;
        }

        protected virtual void Purge()
        {
        }

        public virtual void Dispose()
        {
            // Purge runs first, so subclasses still see their observers and name while cleaning
            // up.
            Purge();
            mName = int.MaxValue;
            mObservers.Clear();
            mObservers = null;
            mObserverDelegate = null;
        }

        public virtual void Notify(INotice body)
        {
            if (mObserverDelegate != null)
            {
                mObserverDelegate(body);
            }
        }

        public virtual void Register(IObserver observer)
        {
            // The Contains check keeps duplicates out, so each observer is called once per Notify.
            if (mObservers == null || observer == null || mObservers.Contains(observer))
            {
                return;
            }
            mObservers.Add(observer);
            mObserverDelegate += observer.Notify;
        }

        public virtual void UnRegister(IObserver observer)
        {
            if (mObservers == null || !mObservers.Contains(observer))
            {
                return;
            }

            mObservers.Remove(observer);
            mObserverDelegate -= observer.Notify;
        }

        /// <summary>
        /// target is passed by ref but never changed.
        /// </summary>
        public virtual bool HasObserver(ref IObserver target)
        {
            return mObservers != null && mObservers.Contains(target);
        }

        public virtual int Name
        {
            get
            {
                return mName;
            }
        }
    }
}
