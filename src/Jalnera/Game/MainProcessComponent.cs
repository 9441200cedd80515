/*
 * Base for process steps that run as single queued units. Each instance creates its own
 * GameObject. Commit is the work hook for subclasses, and QueueNext passes control on by invoking
 * OnNextUnit. SetEntitas parents that GameObject under the first target it receives. Dispose runs
 * Purge once and then clears the three queue callbacks.
 */
using System;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// Unity to Entitas component, MonoBehaviour to IEntitasComponent Adapter.
    /// </summary>
    public class MainProcessComponent : IEntitasComponent, IDispose, IQueueExecuter
    {
        /// <summary>
        /// Guards Dispose so that Purge and the callback clearing run at most once.
        /// </summary>
        private bool mIsDispose = false;
        public bool AutoReleaseAfterExecute { get; set; } = true;
        public MainProcessComponent()
        {
            this.gameObject = new GameObject();
        }

        #region Inherit interface IDisposabled
        /// <summary>
        /// Hook for subclasses to release their own resources. Dispose calls it once, before
        /// clearing the callbacks.
        /// </summary>
        protected virtual void Purge()
        {

        }
        public void Dispose()
        {
            if (this.mIsDispose)
            {
                return;
            }
            this.Purge();

            this.mIsDispose = true;

            this.OnNextUnit = null;
            this.OnUnitExecuted = null;
            this.OnUnitCompleted = null;
        }
        #endregion

        #region Inherit interface IProcessUnit
        public virtual void Commit()
        {
            
        }

        public virtual void QueueNext()
        {
            // When no OnNextUnit is set, this does nothing.
            this.OnNextUnit?.Invoke(this);
        }

        /// <summary>
        /// Fixed at 1, because each component counts as one queue unit.
        /// </summary>
        public int QueueSize => 1;
        #endregion

        #region Inherit interface IEntitasComponent
        /// <summary>
        /// Gets the GameObject's instance ID.
        /// </summary>
        /// <returns>GameObject's instance ID.</returns>
        public int GetInstanceID()
        {
            return this.gameObject.GetInstanceID();
        }

        public void SetEntitas(GameObject target)
        {
            // Only the first call sets Entitas and reparents the GameObject; later calls with
            // another target are ignored.
            if (this.Entitas == null)
            {
                this.Entitas = target;
                this.gameObject.transform.SetParent(this.Entitas.transform);
            }
        }

        public string EntitasComponentName => "MainProcessComponent";
        public bool ProcessActive { get; set; }
        /// <summary>
        /// Search for named component.
        /// </summary>
        public virtual string SearchName { get; private set; }
        public GameObject Entitas { get; private set; }
        public GameObject gameObject { get; private set; }
        public Jalnera.Framework.Interfaces.QueueNextUnit OnNextUnit { get; set; }
        public Jalnera.Framework.Interfaces.QueueUnitCompleted OnUnitCompleted { get; set; }
        public Jalnera.Framework.Interfaces.QueueUnitExecuted OnUnitExecuted { get; set; }
        public MethodElement MethodUnit { get; set; }
        public Action ActionUnit { get; set; }


        
        #endregion
    }
}
