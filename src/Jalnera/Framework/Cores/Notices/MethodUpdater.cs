/*
 * Adapts one Action<int> delegate to IUpdate. Only OnUpdate does any work: it forwards the tick
 * delta to UpdateMethod when one is set. RemoveUpdate clears the delegate, so later OnUpdate calls
 * do nothing. All three flags report true unless a subclass overrides them.
 */
using System;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Cores.Notices
{
    public class MethodUpdater : IUpdate
    {
        public Action<int> UpdateMethod { get; set; }

        public virtual void AddUpdate()
        {
            
        }

        public virtual void RemoveUpdate()
        {
            // Clearing here is what stops further calls from OnUpdate.
            UpdateMethod = null;
        }

        public virtual void OnUpdate(int dTime)
        {
            if (UpdateMethod != null)
                UpdateMethod(dTime);
        }

        public virtual void OnLateUpdate()
        {
            
        }

        public virtual void OnFixedUpdate(int dTime)
        {
           
        }

        public virtual bool IsUpdate{get{ return true;}}

        public virtual bool IsFixedUpdate{get{return true;}}

        public virtual bool IsLateUpdate{get{return true;}}
    }
}
