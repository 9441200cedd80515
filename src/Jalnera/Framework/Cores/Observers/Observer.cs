/*
 * Base IObserver whose Notify ignores every notice. Subclasses override it to react.
 */
using System;
using Jalnera.Framework.Interfaces;


namespace Jalnera.Framework.Cores.Observers
{
   public class Observer:IObserver
    {
        public virtual void Notify(INotice body = null)
        {
           
        }
    }
}
