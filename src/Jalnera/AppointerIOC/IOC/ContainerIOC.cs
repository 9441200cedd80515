/*
 * Base container holding three registries: resolvables keyed by weak alias, lists of resolve
 * decorators keyed by resolve key, and single named appointers keyed by an ID taken from the
 * appointer name. Register binds a concrete type to an interface. Resolve creates an instance
 * through that binding and then passes it through the matching decorators. SetAppoint and Appoint
 * store and call one delegate by name, with attribute hooks before and after the call. Each add or
 * remove is reported to the IOCManager singleton as a pooled ContainerID tagged MODE_RESOLVER,
 * MODE_RESOLVING or MODE_APPOINTER. The subclasses shown call Register in Start and SetAppoint in
 * Finish.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Interfaces;

namespace Jalnera.AppointerIOC.IOC
{
    public class ContainerIOC : IContainerIOC
    {
        private string mContainerName;

        /// <summary>
        /// Maps the weak alias computed by IOCManager to the resolvable that creates instances for
        /// it.
        /// </summary>
        private KeyValueList<string, IResolvable> mResolvableMap;

        /// <summary>
        /// Maps a resolve key to its decorator appointers, which Resolve runs from the last added
        /// to the first.
        /// </summary>
        private KeyValueList<int, List<IContainerAppointer>> mResolvableDecoraterMap;

        /// <summary>
        /// Maps an appointer-name ID to a single appointer; a second SetAppoint with the same ID
        /// keeps the first one.
        /// </summary>
        private KeyValueList<int, IContainerAppointer> mAppointsMap;

        public ContainerIOC()
        {
            mResolvableMap = new KeyValueList<string, IResolvable>();
            mAppointsMap = new KeyValueList<int, IContainerAppointer>();
            mResolvableDecoraterMap = new KeyValueList<int, List<IContainerAppointer>>();
        }

        /// <summary>
        /// Hook for subclasses; Dispose calls it first, while the maps are still present.
        /// </summary>
        protected virtual void Purge()
        {

        }

        /// <summary>
        /// After the subclass Purge runs, each map is reclaimed and set to null, so any later
        /// Register, Resolve or Appoint on this container throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            Purge();

            mAppointsMap.Clear(true);
            mResolvableMap.Clear(true);
            
            ClearAndReclaimMap(ref mAppointsMap);
            ClearAndReclaimMap(ref mResolvableDecoraterMap);
            ClearAndReclaimMap(ref mResolvableMap);

            mContainerName = string.Empty;
        }

        public void Registered()
        {
            IOCManager.Add(this);
        }

        /// <summary>
        /// Passes each value to Utils.Reclaim as an IDispose, so values that are not IDispose
        /// arrive as null. It then clears the map and nulls the caller's reference. With onlyClean
        /// it only clears the map and keeps the reference.
        /// </summary>
        private void ClearAndReclaimMap<K,V>(ref KeyValueList<K, V> map,bool onlyClean = false)
        {
            if (map == null)
            {
                return;
            }
            if (onlyClean)
            {
                map.Clear(true);
                return;
            }
            int length = map.Size;
            for (int i = 0; i < length; i++)
            {
                Utils.Reclaim(map[map.Keys[i]] as IDispose);
            }
            map.Clear(true);
            map = null;
        }
       
        public virtual void Start()
        {
            Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 12, ContainerName);
        }

        public virtual void Finish()
        {
           Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 13, ContainerName);
        }

        /// <summary>
        /// alias是注册的前置，如果有的话，注入删除名称也需要加上
        /// </summary>
        public void Register<T,InterfaceT>(string alias = "",IResolvablePoolingCommon pooling = null)
        {
            // IOCManager turns InterfaceT and alias into a weak alias. That value, not the raw
            // alias, is the key in mResolvableMap.
            string weakAlias = String.Empty;
            Type interfaceType = IOCManager.GetCachedInterfaceType<InterfaceT>(ref alias, ref weakAlias);
            // Registering the same weak alias twice does nothing. The first resolvable stays, and
            // the later call's T and pooling are ignored.
            if (!mResolvableMap.IsContainsKey(weakAlias))
            {
                Type registeredType = typeof(T);
               IResolvable resolavle = Pooling<Resolvable>.From();
                resolavle.Reinit(registeredType);

                resolavle.Alias = weakAlias;
                resolavle.BindTo<InterfaceT>();
                // Pooling may be null; it is stored here and passed to CreateInstance on each
                // Resolve.
                resolavle.PoolingCommon = pooling;
                
                mResolvableMap[weakAlias] = resolavle;
                
                ContainerID id = Pooling<ContainerID>.From();
                // The manager learns about this alias under MODE_RESOLVER through a pooled
                // ContainerID built from the interface's resolve key.
                int key = IOCManager.GetResolveKey(ref interfaceType);
                id.Reinit(key, weakAlias);
                Singletons<IOCManager>.Instance.AddContainerInfoKey(id, this, IOCManager.MODE_RESOLVER);

                IOCManager.CachedInterfaceTypeByAlias(ref weakAlias, ref interfaceType);
            }
        }

        /// <summary>
        /// Undoes Register for the same InterfaceT and alias. It removes the resolvable, returns
        /// each decorator under its ResolverKey to the ContainerAppointer&lt;InterfaceT&gt; pool,
        /// removes the manager entry and pools the resolvable. Nothing happens if InterfaceT is not
        /// an interface or the weak alias was never registered.
        /// </summary>
        public void Unregister<InterfaceT>(string alias = "")
        {
            string weakAlias = String.Empty;
            Type interfaceType = IOCManager.GetCachedInterfaceType<InterfaceT>(ref alias, ref weakAlias);
            if (IsInterfaceType(ref interfaceType))
            {
                if (mResolvableMap.IsContainsKey(weakAlias))
                {
                    IResolvable resolveObject = mResolvableMap.Remove(weakAlias);
                    if (resolveObject != null)
                    {
                        if (mResolvableDecoraterMap.IsContainsKey(resolveObject.ResolverKey))
                        {
                            List<IContainerAppointer> list = mResolvableDecoraterMap.Remove(resolveObject.ResolverKey);
                            int length = list.Count;
                            for (int i = 0; i < length; i++)
                            {
                                Pooling<ContainerAppointer<InterfaceT>>.To(list[i] as ContainerAppointer<InterfaceT>);
                            }
                            list.Clear();
                        }
                        ContainerID id = Pooling<ContainerID>.From();
                        int key = IOCManager.GetResolveKey(ref interfaceType);
                        id.Reinit(key, weakAlias);
                        Singletons<IOCManager>.Instance.RemoveContainerInfoKey(id, IOCManager.MODE_RESOLVER);

                        Pooling<Resolvable>.To(resolveObject as Resolvable);
                    }
                }
            }
        }

        /// <summary>
        /// Computes the interface type and resolve key, then passes alias on to the main overload.
        /// GetCachedInterfaceType may have rewritten alias through its ref parameter before that.
        /// </summary>
        public InterfaceT Resolve<InterfaceT>(string alias = "", string resolverName = "")
        {
            string weakAlias = String.Empty;
            Type interfaceType = IOCManager.GetCachedInterfaceType<InterfaceT>(ref alias, ref weakAlias);
            int resolvableKey = IOCManager.GetResolveKey(ref interfaceType);
            return Resolve<InterfaceT>(interfaceType, resolvableKey, alias, resolverName);
        }

        /// <summary>
        /// Returns default when the map is gone, the alias is unknown or the resolvable is bound to
        /// another interface. Otherwise it creates an instance and lets the decorators under
        /// resolvableKey modify it in place.
        /// </summary>
        public InterfaceT Resolve<InterfaceT>(Type interfaceType, int resolvableKey, string alias = "", string resolverName = "")
        {
            if (mResolvableMap != null)
            {
                if (mResolvableMap.IsContainsKey(alias))
                {
                    IResolvable resolvable = mResolvableMap[alias];
                    // An alias registered for a different interface yields default instead of a
                    // failed cast.
                    if (resolvable != null && resolvable.BindedInterface == interfaceType)
                    {
                        InterfaceT result = resolvable.CreateInstance<InterfaceT>(resolvable.PoolingCommon);
                        if (mResolvableDecoraterMap.IsContainsKey(resolvableKey))
                        {
                            IContainerAppointer resolvableDelegate;
                            List<IContainerAppointer> list = mResolvableDecoraterMap[resolvableKey];
                            string resolveAlias, resolveName;
                            // Walking backwards keeps the remaining indexes valid when
                            // InvokeResolver removes an add-once decorator from the list.
                            for (int i = list.Count - 1; i >= 0; i--)
                            {
                                resolvableDelegate = list[i];
                                resolveAlias = resolvableDelegate.OnResolveAlias;
                                resolveName = resolvableDelegate.ResolverName;
                                //优先resolverName
                                if (!resolveName.IsNullOrEmpty() && resolveName == resolverName)
                                {
                                    InvokeResolver<InterfaceT>(ref resolvableDelegate, ref result, ref list, ref alias, resolvableKey);
                                    // A decorator matched by resolverName is the last one to run.
                                    // For example, with list [A with no alias, B named "x"] and
                                    // resolverName "x", B runs at index 1 and A never runs.
                                    break;
                                }
                                // Otherwise a decorator runs when it has no alias filter or its
                                // alias equals the requested one. Several decorators can run in
                                // turn, each receiving the result left by the previous one.
                                if (resolveAlias.IsNullOrEmpty() || resolveAlias == alias)
                                {
                                    InvokeResolver<InterfaceT>(ref resolvableDelegate, ref result, ref list, ref alias, resolvableKey);
                                }
                            }
                            // Once add-once decorators have emptied the list, the empty list is
                            // dropped from the map.
                            if (list.Count == 0)
                            {
                                mResolvableDecoraterMap.Remove(resolvableKey);
                            }
                        }
                        return result;
                    }
                }
            }
            return default(InterfaceT);
        }

        /// <summary>
        /// Runs one decorator on result by ref. If the decorator is add-once, it is then taken out
        /// of the list and its MODE_RESOLVING entry is removed from the manager under the given
        /// alias.
        /// </summary>
        private void InvokeResolver<InterfaceT>(ref IContainerAppointer resolvableDelegate, ref InterfaceT result, ref List<IContainerAppointer> list, ref string alias, int resolvableKey)
        {
            InvokeContainerAppointer(ref resolvableDelegate, ref result);
            if (resolvableDelegate.IsAddOnce)
            {
                list.Remove(resolvableDelegate);
                ContainerID id = Pooling<ContainerID>.From();
                id.Reinit(resolvableKey, alias);
                Singletons<IOCManager>.Instance.RemoveContainerInfoKey(id, IOCManager.MODE_RESOLVING);

            }
        }

        public void RemoveResolve<InterfaceT>(int index, string alias = "", string resolverName = "")
        {
            string weakAlias = String.Empty;
            Type interfaceType = IOCManager.GetCachedInterfaceType<InterfaceT>(ref alias,ref weakAlias);
            // Does nothing unless InterfaceT is an interface and an entry exists for its delegate
            // key.
            if(IsInterfaceType(ref interfaceType))
            {
                int resolvableKey = IOCManager.GetResolveDelgateKey(ref interfaceType);
                if (mResolvableDecoraterMap.IsContainsKey(resolvableKey))
                {
                    Pooling<ContainerAppointer<InterfaceT>>.To((object)mResolvableDecoraterMap.GetValue(resolvableKey, true) as ContainerAppointer<InterfaceT>);
                    ContainerID id = Pooling<ContainerID>.From();
                    id.Reinit(resolvableKey, weakAlias);
                    Singletons<IOCManager>.Instance.RemoveContainerInfoKey(id, IOCManager.MODE_RESOLVING);
                }
            }
        }

        /// <summary>
        /// Adds a decorator that Resolve will run for InterfaceT; it returns false only when
        /// InterfaceT is not an interface.
        /// </summary>
        public bool AddResolve<InterfaceT>(object binder, ContainerIOCDelegate<InterfaceT> resolveDelegate,string resolverName = "", string alias = "", bool onlyOnce = false)
        {
            bool success = false;
            string weakAlias = String.Empty;
            Type interfaceType = IOCManager.GetCachedInterfaceType<InterfaceT>(ref alias, ref weakAlias);
            if (interfaceType.IsInterface)
            {
                int key = IOCManager.GetResolveKey(ref interfaceType);
                List<IContainerAppointer> list;
                // The first decorator for a key creates its list and registers a MODE_RESOLVING
                // entry. Later decorators append, with no check for a delegate that is already
                // present.
                if (!mResolvableDecoraterMap.IsContainsKey(key))
                {
                    list = new List<IContainerAppointer>();
                    mResolvableDecoraterMap[key] = list;

                    ContainerID id = Pooling<ContainerID>.From();
                    id.Reinit(key, weakAlias);
                    Singletons<IOCManager>.Instance.AddContainerInfoKey(id, this, IOCManager.MODE_RESOLVING);
                }
                else
                {
                    list = mResolvableDecoraterMap[key];
                }

                ContainerAppointer<InterfaceT> resolvableDelegate = Pooling<ContainerAppointer<InterfaceT>>.From();
                resolvableDelegate.Reinit(binder, resolveDelegate);
                resolvableDelegate.IsAddOnce = onlyOnce;
                // Stored as the weak alias; Resolve compares it with the alias it receives.
                resolvableDelegate.OnResolveAlias = weakAlias;
                resolvableDelegate.ResolverName = resolverName;
                
                list.Add(resolvableDelegate);
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Removes and pools the appointer named by appointerKey, or by the delegate's method name
        /// when the key is empty. It returns true whenever InterfaceT is an interface, even if no
        /// appointer had that name.
        /// </summary>
        public bool RemoveAppoint<InterfaceT>(ContainerIOCDelegate<InterfaceT> appointDelegate, string alias = "",string appointerKey = "")
        {
            bool success = false;
            string weakAlias = String.Empty;
            Type interfaceType = IOCManager.GetCachedInterfaceType<InterfaceT>(ref alias, ref weakAlias);
            if (interfaceType.IsInterface)
            {
                string appointName = appointerKey.IsNullOrEmpty()?appointDelegate.Method.Name: appointerKey;
                int key = IOCManager.GetAppointName(ref appointName);
                if (mAppointsMap.IsContainsKey(key))
                {
                    Pooling<ContainerAppointer<InterfaceT>>.To(mAppointsMap.Remove(key) as ContainerAppointer<InterfaceT>);

                    ContainerID id = Pooling<ContainerID>.From();
                    id.Reinit(key, weakAlias);
                    Singletons<IOCManager>.Instance.RemoveContainerInfoKey(id, IOCManager.MODE_APPOINTER);
                }
                success = true;
            }
            return success;
        }

        /// <summary>
        /// The appointer name comes from IOCManager, built from the delegate and appointerKey. This
        /// overload returns false when InterfaceT is not an interface.
        /// </summary>
        public bool SetAppoint<InterfaceT>(object binder, ContainerIOCDelegate<InterfaceT> appointDelegate, string alias = "",string appointerKey = "", bool onlyOnce = false)
        {
            bool success = false;
            string weakAlias = String.Empty;
            Type interfaceType = IOCManager.GetCachedInterfaceType<InterfaceT>(ref alias, ref weakAlias);
            if (interfaceType.IsInterface)
            {
                string appointName = IOCManager.GetAppointerDelegateName<InterfaceT>(ref appointDelegate, ref appointerKey);
                success = SetAppoint<InterfaceT>(appointName,interfaceType, binder, appointDelegate, onlyOnce);
            }
            return success;
        }

        /// <summary>
        /// The ID is computed before the interface check. An existing appointer with this ID keeps
        /// its delegate, binder and add-once flag. The MODE_APPOINTER entry is still sent to the
        /// manager on every successful call.
        /// </summary>
        public bool SetAppoint<InterfaceT>(string appointName,Type interfaceType, object binder, ContainerIOCDelegate<InterfaceT> appointDelegate, bool onlyOnce = false)
        {
            bool success = false;
            IOCManager manager = Singletons<IOCManager>.Instance;
            int key = manager.appointerNamesMap.GetID(ref appointName);
            if(IsInterfaceType(ref interfaceType))
            {
                if (!mAppointsMap.IsContainsKey(key))
                {
                    ContainerAppointer<InterfaceT> resolvableDelegate = Pooling<ContainerAppointer<InterfaceT>>.From();
                    resolvableDelegate.Reinit(binder, appointDelegate);
                    resolvableDelegate.IsAddOnce = onlyOnce;

                    object[] attributes = null;
                    CheckAttrisBeforeSetAppoint<InterfaceT>(ref attributes, ref resolvableDelegate, ref mAppointsMap);

                    mAppointsMap[key] = resolvableDelegate;
                }
                ContainerID id = Pooling<ContainerID>.From();
                id.Reinit(key, appointName);
                Singletons<IOCManager>.Instance.AddContainerInfoKey(id, this, IOCManager.MODE_APPOINTER);
                success = true;
            }
            return success;
        }


        /// <summary>
        /// Calls the appointer stored under appointName with target and returns whatever it leaves
        /// in target; an unknown name returns target unchanged.
        /// </summary>
        public InterfaceT Appoint<InterfaceT>(string appointName, InterfaceT target = default)
        {
            return FindAppointAndInvoke<InterfaceT>(ref appointName, ref target);
        }

        /// <summary>
        /// Works like Appoint, but after one call the appointer is removed, its manager entry
        /// dropped and the instance pooled, whatever its IsAddOnce.
        /// </summary>
        public InterfaceT AppointAndRemove<InterfaceT>(string appointName, InterfaceT target = default)
        {
            return FindAppointAndInvoke<InterfaceT>(ref appointName, ref target,true,true);
        }

        /// <summary>
        /// Passes target through the appointer's single object slot and casts it back. A delegate
        /// that reassigns its ref argument therefore changes the caller's target.
        /// </summary>
        private void InvokeContainerAppointer<InterfaceT>(ref IContainerAppointer appointer,ref InterfaceT target)
        {
            appointer.SetParam(target);
            appointer.InvokeAppointer();
            target = (InterfaceT)appointer.GetParam();
        }

        /// <summary>
        /// Each call runs in this order: attribute before-hooks, the delegate, attribute
        /// after-hooks, then removal if the appointer is add-once or removal is forced. Hooks and
        /// removal only run when isCheckAttris is true, which both public callers pass.
        /// </summary>
        private InterfaceT FindAppointAndInvoke<InterfaceT>(ref string key,ref InterfaceT target, bool isCheckAttris = true, bool isCheckAddOnce = false)
        {
            int name = IOCManager.GetAppointName(ref key);
            if (mAppointsMap.IsContainsKey(name))
            {
                object[] attributes = null;
                IContainerAppointer resolveApoint = mAppointsMap[name];
                if (isCheckAttris)
                {
                    CheckAttrisBeforeAppoint(ref target, ref attributes, ref resolveApoint, ref mAppointsMap);
                }

                InvokeContainerAppointer(ref resolveApoint, ref target);

                if (isCheckAttris)
                {
                    CheckAttrisAfterAppoint(ref target, ref attributes, ref resolveApoint, ref mAppointsMap);
                    if (isCheckAddOnce||resolveApoint.IsAddOnce)
                    {
                         mAppointsMap.Remove(name);

                         ContainerID id = Pooling<ContainerID>.From();
                         id.Reinit(name, key);
                         Singletons<IOCManager>.Instance.RemoveContainerInfoKey(id, IOCManager.MODE_APPOINTER);

                        Pooling<ContainerAppointer<InterfaceT>>.To(resolveApoint as ContainerAppointer<InterfaceT>);
                    }
                }
                // Clears the slot so the appointer holds no reference to the last target.
                resolveApoint.SetParam(null);
            }
            return target;
        }

        /// <summary>
        /// 可由监视器类注入特性到各自容器中
        /// </summary>
        protected virtual void CheckAttrisBeforeSetAppoint<InterfaceT>(ref object[] attributes, ref ContainerAppointer<InterfaceT> appointer, ref KeyValueList<int, IContainerAppointer> map)
        {

        }

        /// <summary>
        /// Default before-hook. It calls AttrisBeforeAppoint on each IAppointAttribute captured
        /// when the appointer was initialised, in array order. It leaves the array in attributes
        /// for the caller.
        /// </summary>
        protected virtual void CheckAttrisBeforeAppoint<InterfaceT>(ref InterfaceT target,ref object[] attributes,ref IContainerAppointer appointer,ref KeyValueList<int,IContainerAppointer> map)
        {
            attributes = appointer.AppointAttributes;
            int length = attributes.Length;
            if (length > 0)
            {
                IAppointAttribute attri;
                for (int i = 0; i < length; i++)
                {
                    attri = attributes[i] as IAppointAttribute;
                    if (attri != null)
                    {
                        attri.AttrisBeforeAppoint(ref target);
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the before-hook that calls AttrisAfterAppoint; it rereads the attributes from
        /// the appointer instead of relying on the ref value.
        /// </summary>
        protected virtual void CheckAttrisAfterAppoint<InterfaceT>(ref InterfaceT target, ref object[] attributes, ref IContainerAppointer appointer, ref KeyValueList<int, IContainerAppointer> map)
        {
            attributes = appointer.AppointAttributes;
            int length = attributes.Length;
            if (length > 0)
            {
                IAppointAttribute attri;
                for (int i = 0; i < length; i++)
                {
                    attri = attributes[i] as IAppointAttribute;
                    if (attri != null)
                    {
                        attri.AttrisAfterAppoint(ref target);
                    }
                }
            }
        }
        
        /// <summary>
        /// True only for a non-null interface type. The Tester log call with code 14 receives
        /// !result and the type's full name, which is empty when the type is null.
        /// </summary>
        public bool IsInterfaceType(ref Type interfaceType)
        {
            bool result = interfaceType != null && interfaceType.IsInterface;
            Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 14, !result, interfaceType != null ? interfaceType.FullName : string.Empty);
            return result;
        }

        /// <summary>
        /// The key is the weak alias stored by Register; an unknown key returns null.
        /// </summary>
        public IResolvable GetResolvable(ref string resolveKey)
        {
            if (!mResolvableMap.IsContainsKey(resolveKey))
            {
                return null;
            }
            return mResolvableMap[resolveKey];
        }
        /// <summary>
        /// Defaults to the runtime type's full name, so each subclass gets its own name without
        /// setting one.
        /// </summary>
        public string ContainerName
        {
            get
            {
                if (string.IsNullOrEmpty(mContainerName))
                {
                    mContainerName = GetType().FullName;
                }
                return mContainerName;
            }
        }

        public int ContainerInitPrioriity
        {
            get;
            set;
        }
    }
}
