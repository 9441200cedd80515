/*
 * Handles entity-component bookkeeping through notices rather than per-frame work. Start registers
 * the pooled notice and parameter types under string names. Finish binds each notice interface to
 * a handler and activates the system with FinessECS, so handlers are reachable only after Finish.
 * Each handler casts the incoming notice to its expected interface, reads the request with
 * GetValue, queries or updates the shared ECSComponentGrouper and writes any answer into Result.
 * EntitasComponentPair is the pooled parameter carrying an entity with components to add or IDs to
 * remove.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Applications.IOC
{
    [ContainerInitPriority(9)]
    public class ComponentsContainer : Jalnera.AppointerIOC.IOC.ContainerIOC, IEntitasSystem
    {
        #region IContainerIOCInterface
        public override void Start()
        {
            base.Start();

            // Each Register call pairs a concrete pooled type with the interface callers see and a
            // name; "GameObjectComponentPair" is reused when the pair is stored back after its
            // components are added.
            this.Register<EntitasComponentPair, IEntitasComponentParam>("GameObjectComponentPair", Pooling<EntitasComponentPair>.Instance);
            this.Register<CommonValueNotice<IEntitasComponent>, IValueHolder<IEntitasComponent>>("GetEntiatasComponentNotice", Pooling<CommonValueNotice<IEntitasComponent>>.Instance);
            this.Register<CommonValueNotice<int, IEntitasComponent>, IValueHolder<int, IEntitasComponent>>("GetEntiatasComponentNotice_R", Pooling<CommonValueNotice<int, IEntitasComponent>>.Instance);
            this.Register<CommonValueNotice<string, List<IEntitasComponent>>, IValueHolder<string, List<IEntitasComponent>>>("GetEntiatasComponentLisNotice_R", Pooling<CommonValueNotice<string, List<IEntitasComponent>>>.Instance);
            this.Register<CommonValueNotice<int, List<int>>, IValueHolder<int, List<int> >>("GetIntListIntNotice_R", Pooling<CommonValueNotice<int, List<int>>>.Instance);
            this.Register <CommonValueNotice<string, GameObject>, IValueHolder<string, GameObject>>("GetGameObjectNotice_string", Pooling<CommonValueNotice<string, GameObject>>.Instance);
            this.Register<CommonValueNotice<EntitasComponentPair, IEntitasComponent[]>, IValueHolder<EntitasComponentPair, IEntitasComponent[]>>("ComponentPair_EntitasComponent[]", Pooling<CommonValueNotice<EntitasComponentPair, IEntitasComponent[]>>.Instance);
        }
        public override void Finish()
        {
            base.Finish();

            this.SetAppoint<IEntitasComponentParam>(this, AddEntitasComponentByGameObject);
            this.SetAppoint<IValueHolder<IEntitasComponent>>(this, AddEntitasComponent);
            this.SetAppoint<IValueHolder<IEntitasComponent>>(this, RemoveEntitasComponent);
            this.SetAppoint<IValueHolder<EntitasComponentPair, IEntitasComponent[]>>(this, RemoveComponentFromEntitas);
            this.SetAppoint<IValueHolder<int, IEntitasComponent>>(this, GetEntitasComponent);
            this.SetAppoint<IValueHolder<string, List<IEntitasComponent>>>(this, GetEntitasComponents);
            this.SetAppoint<IValueHolder<int, List<int>>>(this, GetComponentsInEntitas);
            this.SetAppoint<IValueHolder<string, GameObject>>(this, GetEntitas);

            FinessECS.Active(this);
        }
        #endregion

        #region Mathods
        private void GetEntitas<I>(ref I target)
        {
            IValueHolder<string, GameObject> notice = target as IValueHolder<string, GameObject>;
            string entitasName = notice.GetValue();
            notice.Result = mComponentGrouper.GetEntitasByName(entitasName);
        }
        private void GetComponentsInEntitas<I>(ref I target)
        {
            IValueHolder<int, List<int>> notice = target as IValueHolder<int, List<int>>;
            // The caller's existing Result list is handed in by reference, letting the grouper
            // fill or replace it; the possibly replaced list is then written back.
            List<int> result = notice.Result;
            mComponentGrouper.Get(notice.GetValue(), ref result);
            notice.Result = result;
        }

        private void GetEntitasComponent<I>(ref I target)
        {
            IValueHolder<int, IEntitasComponent> notice = target as IValueHolder<int, IEntitasComponent>;
            int componentID = notice.GetValue();
            notice.Result = mComponentGrouper.Get(componentID);
        }

        private void AddEntitasComponent<I>(ref I target)
        {
            IEntitasComponent data = (target as IValueHolder<IEntitasComponent>).GetValue();
            // Components added this way are grouped under their EntitasComponentName, such as
            // "VideoComponent" for the video component.
            mComponentGrouper.Add(data.EntitasComponentName, data);
        }
        private void AddEntitasComponentByGameObject<I>(ref I target)
        { 
            IEntitasComponentParam param = target as IEntitasComponentParam;
            var components = param.Components;

            // Each component is attached to the pair's entity in array order; after the loop the
            // pair is passed to IOCManager.Store under the same name it was registered with in
            // Start.
            for (int cacheCount = components.Length, j = 0; j < cacheCount; j++)
                mComponentGrouper.Add(param.Entitas, components[j]);

            Jalnera.AppointerIOC.IOC.IOCManager.Store<IEntitasComponentParam>("GameObjectComponentPair", param);
        }

        private void RemoveEntitasComponent<I>(ref I target)
        {
            IEntitasComponent data = (target as IValueHolder<IEntitasComponent>).GetValue();
            // A null component is ignored; otherwise removal is keyed by the component's name plus
            // its GetInstanceID, which for a VideoComponent is the ID of its own GameObject.
            if (data != null)
                mComponentGrouper.Remove(data.EntitasComponentName, data.GetInstanceID());
        }
        private void RemoveComponentFromEntitas<I>(ref I target)
        {
            var notice = target as IValueHolder<EntitasComponentPair, IEntitasComponent[]>;
            var pair = notice.GetValue();
            // ComponentIDs is copied to a local because the grouper takes the ID array by
            // reference.
            int[] removeIds = pair.ComponentIDs;
            notice.Result = mComponentGrouper.RemoveFromEntitas(pair.Entitas, ref removeIds);
        }


        public T GetEntitasComponent<T>(int componentID) where T : IEntitasComponent
        {
            // This is a direct cast, so asking for a type the stored component does not implement
            // throws InvalidCastException.
            return (T)mComponentGrouper.Get(componentID);
        }

        public void GetEntitasComponents<I>(ref I target)
        {
            var notice = target as IValueHolder<string, List<IEntitasComponent>>;
            notice.Result = mComponentGrouper.Get(notice.GetValue());
        }
        #endregion

        #region IEntitasSystem
        /// <summary>
        /// There is no per-frame work; this system exists only to answer notices.
        /// </summary>
        public void OnExecute(ref IEntitasSystem system, int time) { }
        public string EntitasSystemName { get { return "AllEntitasComponent"; } }

        public bool IsActive { get; set; }

        public bool IsChanged { get; set; }
        #endregion

        private ECSComponentGrouper mComponentGrouper = new ECSComponentGrouper();
    }

    /// <summary>
    /// Pooled parameter: Reinit fills it before a request, and Revert clears the entity and
    /// reclaims the component array when it goes back to the pool.
    /// </summary>
    public class EntitasComponentPair : IEntitasComponentParam, Framework.Interfaces.IPoolItem
	{
        private IEntitasComponent[] mComponents;
        public void Reinit(GameObject target, params IEntitasComponent[] componentsValue)
        {
            Entitas = target;
            mComponents = componentsValue;
        }
        public void Revert()
        {
            Entitas = null;
            Framework.Tools.Utils.Reclaim(ref mComponents);
        }

        public IEntitasComponent[] Components { get { return mComponents; } }
        public int[] ComponentIDs { get; set; }
        public GameObject Entitas { get; private set; }
    }
}
