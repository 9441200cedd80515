/*
 * Indexes entity components four ways: entities by GameObject name, components by group name and
 * by search name, components by instance ID, and component IDs by the owning entity's instance ID.
 * Add fills all of these in a fixed order, with the ID cache filled before the entity binding.
 * Removal by ID or by entity takes the component out of its entity binding and out of its group
 * and search-name entries. Any group or search-name list left empty is dropped from the index and
 * reclaimed.
 */
#define G_LOG

using System;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Applications.IOC
{
    public class ECSComponentGrouper
    {

        /// <summary>
        /// Entities keyed by GameObject name; only the first object seen under a given name is
        /// kept, so GetEntitasByName returns that one even if later entities share the name.
        /// </summary>
        KeyValueList<string, GameObject> mAllEntitas = new KeyValueList<string, GameObject>(); 

        /*
         * Key: Entitas Instance ID
         * Value :  Component List
         */
        KeyValueList<int, List<int>> mEntitasBinded = new KeyValueList<int, List<int>>();



  

        /// <summary>
        /// Key: Component Instance ID
        /// Value: component
        /// </summary>
        KeyValueList<int, IEntitasComponent> mComponentCahced = new KeyValueList<int, IEntitasComponent>();

        /*
         *  It is used for quick locating one or 'a sequnce certain components'
         */
        KeyValueList<string, List<IEntitasComponent>> mComponents = new KeyValueList<string, List<IEntitasComponent>>();

 

        private void AddEntitas(GameObject entitas)
        {
            if (!mAllEntitas.IsContainsKey(entitas.name))
            {
                mAllEntitas[entitas.name] = entitas;
            }
        }

        /// <summary>
        /// Appends target to the list stored under name and creates that list on first use; a
        /// component added twice under one name appears twice.
        /// </summary>
        private void AddComponentByName(ref string name, ref IEntitasComponent target)
        {
            List<IEntitasComponent> components;
            if (!mComponents.IsContainsKey(name))
            {
                components = new List<IEntitasComponent>();
                mComponents[name] = components;
            }
            else
            {
                components = mComponents[name];
            }
            components.Add(target);
        }


        /// <summary>
        /// Creates a one-element entry under SearchName only when that key is free, so only the
        /// first component with a given search name is indexed there. None is created if SearchName
        /// matches a group name already present, including the name just added by
        /// AddComponentByName.
        /// </summary>
        private void AddComponentBySearchName(ref IEntitasComponent target)
        {
            if (!target.SearchName.IsNullOrEmpty() && !mComponents.IsContainsKey(target.SearchName))
            {
                mComponents[target.SearchName] = new List<IEntitasComponent>(0) { target };
            }
        }

        /// <summary>
        /// Writes the component's instance ID back through componentID even when that ID is already
        /// cached; the first component cached under an ID stays in the cache.
        /// </summary>
        private void AddComponentIntoCache(ref IEntitasComponent target, ref int componentID)
        {
            componentID = target.GetInstanceID();
            if (!mComponentCahced.IsContainsKey(componentID))
            {
                mComponentCahced[componentID] = target;
            }
        }

        /// <summary>
        /// Appends componentID to the ID list kept under target.Entitas's instance ID; duplicates
        /// are not checked, so adding a component twice binds its ID twice.
        /// </summary>
        private void UpdateEntitasBinded(int componentID, ref IEntitasComponent target)
        {
            int entityID = target.Entitas.GetInstanceID();
            List<int> entityList;
            if(!mEntitasBinded.IsContainsKey(entityID))
            {
                entityList = new List<int>();
                mEntitasBinded[entityID] = entityList;
            }
            else
            {
                entityList = mEntitasBinded[entityID];
            }

            entityList.Add(componentID);
        }

        /// <summary>
        /// Registers a component whose entity is already set; with a null Entitas it logs an error
        /// and registers nothing at all.
        /// </summary>
        public void Add(string name, IEntitasComponent target)
        {
            if(target.Entitas == null)
            {
                Tester.Instance.Log(TesterBaseApp.Instance,-1, target.gameObject, "error: Component's entitas is null when add a component");
                return;
            }


            AddEntitas(target.Entitas);

            int componentID = -1;

            AddComponentByName(ref name,ref target);
            AddComponentBySearchName(ref target);
            // Must run before UpdateEntitasBinded, because it replaces the -1 placeholder in
            // componentID with the real instance ID that is then bound to the entity.
            AddComponentIntoCache(ref target, ref componentID);

            UpdateEntitasBinded(componentID, ref target);
        }

        /// <summary>
        /// Binds target to entitas first, then registers it under its own EntitasComponentName. If
        /// target.gameObject is null, the error is logged but registration still goes ahead without
        /// SetEntitas being called.
        /// </summary>
        public void Add(GameObject entitas,IEntitasComponent target)
        {
            string name = target.EntitasComponentName;
            if (target.gameObject != null)
            {
                target.SetEntitas(entitas);
            }
            else
            {
                Tester.Instance.Log(TesterBaseApp.Instance, -1, target.gameObject, "error: Entitas component's gameObject is null when add a component");
            }
            AddEntitas(entitas);


            int componentID = -1;

            AddComponentByName(ref name, ref target);
            AddComponentBySearchName(ref target);
            AddComponentIntoCache(ref target, ref componentID);

            UpdateEntitasBinded(componentID, ref target);

        }


        public List<IEntitasComponent> Get(string name)
        {
            return mComponents[name];
        }

        /// <summary>
        /// Returns null when the group lookup yields null; otherwise a new list holding the
        /// instance ID of each grouped component, in the order they were added.
        /// </summary>
        public List<int> GetIDs(string name)
        {
            List<int> list = null;
            IEntitasComponent component = null;
            List<IEntitasComponent> components = mComponents[name];
            if(components != null)
            {
                list = new List<int>();
                int length = components.Count;
                for (int i = 0; i < length; i++)
                {
                    component = components[i];
                    list.Add(component.GetInstanceID());
                }
            }

            return list;
        }

        public IEntitasComponent Get(int componentID)
        {
            return mComponentCahced[componentID];
        }

        /// <summary>
        /// An entity with no bound components yields a new empty list; otherwise list is set to the
        /// ID list stored for that entity.
        /// </summary>
        public void Get(int entitasID, ref List<int> list)
        {
            list = new List<int>();
            if (mEntitasBinded.IsContainsKey(entitasID))
            {
                list = mEntitasBinded[entitasID];
            }
        }

        /// <summary>
        /// Remove something components.
        /// What does something mean? The component's name maybe is ASprite, or BSprite or CSprite or something elses.
        /// In this time, you can using the function to somethign's components
        /// </summary>
        public IEntitasComponent Remove(string name, int id)
        {

            // name serves only as an existence check; the component itself is found by id in the
            // cache. If that gives null, null is returned and no index is changed.
            if (!mComponents.IsContainsKey(name))
            {
                return null;
            }

           

            IEntitasComponent component = mComponentCahced.GetValue(id, true);

            if(component != null)
            {
                int entityID = component.Entitas.GetInstanceID();
                if(mEntitasBinded.IsContainsKey(entityID))
                {
                    // List.Remove takes out only the first occurrence of the ID, so an ID bound
                    // twice stays bound once.
                    mEntitasBinded[entityID].Remove(component.GetInstanceID());
                }
                RemoveCachedComponent(component);    
            }

            return component;
        }

        /// <summary>
        /// The group list is found by the component's EntitasComponentName.
        /// </summary>
        private void RemoveCachedComponent(IEntitasComponent component)
        {
            List<IEntitasComponent> list = mComponents[component.EntitasComponentName];

            list.Remove(component);

            // An emptied group list is removed from mComponents and reclaimed.
            if(list.Count == 0)
            {
                mComponents.Remove(component.EntitasComponentName);
                Utils.Reclaim(ref list, true, false);
            }

            // The component is taken out of the search-name entry, which is dropped only once empty.
            if( !component.SearchName.IsNullOrEmpty() && mComponents.IsContainsKey(component.SearchName))
            {
                list = mComponents[component.SearchName];
                list.Remove(component);
                if(list.Count == 0)
                {
                    mComponents.Remove(component.SearchName);
                    Utils.Reclaim(ref list, true, false);
                }
            }
        }

        /// <summary>
        /// An empty components array removes every component bound to entitas; otherwise only the
        /// listed IDs that are actually bound are removed. The result is indexed like the input:
        /// for components {5, 9} with only 9 bound, it is {null, component 9}. Returns null when
        /// the entity has no bound IDs.
        /// </summary>
        public IEntitasComponent[] RemoveFromEntitas(GameObject entitas,ref int[] components)
        {
            int entityID = entitas.GetInstanceID();
            List<int> list = mEntitasBinded[entityID];
            Tester.Instance.Log(TesterBaseApp.Instance, -1, list == null,"error: It is removing a not exsits component.");

            if(list == null || list.Count == 0)
            {
                return null;
            }

            bool isRemoveAll = components.Length == 0;
            int count = isRemoveAll ? list.Count : components.Length;
            int id;
            IEntitasComponent target;
            IEntitasComponent[] removedComponents = new IEntitasComponent[count];
            if (isRemoveAll)
            {
                // Walks from the end because each pass removes the current ID from list, so the
                // indices still to be visited stay valid; removedComponents[i] keeps the ID's old
                // position.
                for(int i = count - 1; i >= 0; i--)
                {
                    id = list[i];
                    target = mComponentCahced.GetValue(id, true);
                    list.Remove(id);
                    RemoveCachedComponent(target);
                    removedComponents[i] = target;
                }
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    id = components[i];
                    if (list.IndexOf(id) != -1)
                    {
                        target = mComponentCahced.GetValue(id, true);
                        list.Remove(id);
                        RemoveCachedComponent(target);
                        removedComponents[i] = target;
                    }
                }
            }

            return removedComponents;
        }

        public GameObject GetEntitasByName(string name)
        {
            return mAllEntitas[name];
        }



    }
}
