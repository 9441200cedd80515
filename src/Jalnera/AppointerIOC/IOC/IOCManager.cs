/*
 * Keeps one shared registry of IOC containers and routes resolve, appoint, emit, store and notice
 * calls to them through ContainerID lookups. Each call turns its interface type, or an alias that
 * defaults to the type's full name, into integer IDs through the AutoID maps. It then builds a
 * pooled ContainerID and looks up the owning container in one of three ContainerRef caches, chosen
 * by mode. Containers given to Add are queued and then handled across two deferred GameUpdater
 * callbacks: they are sorted by descending init priority, registered by name, started and
 * finished. Only after that is IsContainersFinished set and the waiting ready callbacks run. The
 * application-quit notice clears every cache and queue and disposes the registered containers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.AppointerIOC.IOC
{
    public class IOCManager : Singletons<IOCManager>
    {
        /// <summary>
        /// Gives concrete types integer IDs through GetResolveTypeKey; it is kept separate from the
        /// interface ID space below.
        /// </summary>
        public AutoID<Type> typeMap = new AutoID<Type>();
        /// <summary>
        /// Gives interface types the IDs that Resolve, AddResolve, RemoveResolve and Store put into
        /// ContainerID.Reinit as the resolve ID.
        /// </summary>
        public AutoID<Type> interfaceTypeMap = new AutoID<Type>();

        /// <summary>
        /// Gives alias strings integer IDs; the IDs key mContainerCachedTypesByAlias, and this map
        /// is not cleared on application quit.
        /// </summary>
        public AutoID<string> aliasMap = new AutoID<string>();
        /// <summary>
        /// Maps an alias ID to the interface type first cached under it; later registrations under
        /// the same alias ID keep the first type.
        /// </summary>
        private KeyValueList<int, Type> mContainerCachedTypesByAlias = new KeyValueList<int, Type>();
        /// <summary>
        /// Holds the first alias recorded for each interface type; AddDefaultInterfaceType maps an
        /// alias only when its type has no entry here yet.
        /// </summary>
        private KeyValueList<Type, string> mDefaultInterfaceTypeAlias = new KeyValueList<Type, string>();

        #region IOCManagerMode
        /// <summary>
        /// Mode values select the cache used by GetContainerByResolveKey, AddContainerInfoKey and
        /// RemoveContainerInfoKey: 0 is ResolveKeys, 1 is the resolving cache and 2 is the
        /// appointer cache.
        /// </summary>
        public const int MODE_RESOLVER = 0;
        public const int MODE_RESOLVING = 1;
        public const int MODE_APPOINTER = 2;
        #endregion

        /// <summary>
        /// Keyed by ContainerName; GetContainer looks up by the container type's full name, so it
        /// only finds containers whose ContainerName equals that.
        /// </summary>
        public KeyValueList<string, IContainerIOC> Containers { get; } = new KeyValueList<string, IContainerIOC>();

        /// <summary>
        /// Gives appoint key strings the IDs that Appoint and AppointAndRemove place in their
        /// ContainerID.
        /// </summary>
        public AutoID<string> appointerNamesMap = new AutoID<string>();

        private ContainerRef mContainerCacheByResolvingID = new ContainerRef();

        /// <summary>
        /// Cache used in MODE_RESOLVER; Resolve, AddResolve, RemoveResolve and Store find their
        /// container here.
        /// </summary>
        public ContainerRef ResolveKeys { get; } = new ContainerRef();

        private ContainerRef mContainerCacheByAppointerID = new ContainerRef();

        /// <summary>
        /// Multicast callbacks run once at the end of the next completed sort pass and then set to
        /// null.
        /// </summary>
        public Action OnContainerFinished = null;

        /// <summary>
        /// Containers queued by AddContainer and waiting for CheckContainerList.
        /// </summary>
        private List<IContainerIOC> mNewContainers = new List<IContainerIOC>();
        private List<IContainerIOC> mWillCheckContainers = new List<IContainerIOC>();
        /// <summary>
        /// Non-null containers gathered by CheckContainerList and waiting for
        /// SortContainerForPriority.
        /// </summary>
        private List<IContainerIOC> mWillSortContainers = new List<IContainerIOC>();
        /// <summary>
        /// True while a CheckContainerList call is scheduled, so later AddContainer calls join that
        /// batch instead of scheduling another.
        /// </summary>
        private bool mCanCheckContaienrs = false;

        /// <summary>
        /// Scratch reference to the mode's cache, set afresh by each of the three mode methods; it
        /// only means something within one call.
        /// </summary>
        private ContainerRef mTempContainerCacheMap = null;

        /// <summary>
        /// Attribute type and lookup results reused by AddContainer for every container it
        /// examines.
        /// </summary>
        private Type mInitPriorType = null;
        private ContainerInitPriority mPriorAttributesItem = null;
        private Object[] mInitPriorAttrs = null;

        /// <summary>
        /// Returns the interfaceTypeMap ID for the type; paired with an alias it forms the
        /// ContainerID for resolver lookups.
        /// </summary>
        public static int GetResolveKey(ref Type interfaceType)
        {
            int id = Singletons<IOCManager>.Instance.interfaceTypeMap.GetID(ref interfaceType);
            return id;
        }

        public static int GetResolveTypeKey(ref Type type)
        {
            int id = Singletons<IOCManager>.Instance.typeMap.GetID(ref type);
            return id;
        }

        /// <summary>
        /// Delegate keys share the interface ID space, so a delegate key and a resolve key for the
        /// same interface are equal.
        /// </summary>
        public static int GetResolveDelgateKey(ref Type interfaceType)
        {
            return GetResolveKey(ref interfaceType);
        }

        public static int GetAppointName(ref string key)
        {
            int id = Singletons<IOCManager>.Instance.appointerNamesMap.GetID(ref key);
            return id;
        }

        /// <summary>
        /// Resolves InterfaceT, or the type cached under alias, and returns int.MaxValue instead of
        /// the key's ID when that type is not an interface; an empty alias is rewritten to the
        /// type's full name through the ref parameter.
        /// </summary>
        private static int GetAppointNameForInvoke<InterfaceT>(ref string key, ref string alias)
        {
            string aliasCopy = string.Empty;
            Type interfaceT = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);

            if (!interfaceT.IsInterface)
            {
                return int.MaxValue;
            }

            return GetAppointName(ref key);
        }

        /// <summary>
        /// Registers interfaceType under alias only the first time the alias ID is seen, logging
        /// code 0 with the type name; later calls keep the first type but still return the alias
        /// ID.
        /// </summary>
        public static int CachedInterfaceTypeByAlias(ref string alias, ref Type interfaceType)
        {
            int aliasId = Singletons<IOCManager>.Instance.aliasMap.GetID(ref alias);

            if (!Singletons<IOCManager>.Instance.mContainerCachedTypesByAlias.IsContainsKey(aliasId))
            {
                Singletons<IOCManager>.Instance.mContainerCachedTypesByAlias[aliasId] = interfaceType;

                Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 0, interfaceType.FullName);
            }

            return aliasId;
        }

        /// <summary>
        /// Static cache of each type's FullName; it is not cleared on application quit.
        /// </summary>
        private static KeyValueList<Type, string> fullNameCaches = new KeyValueList<Type, string>();
       
        /// <summary>
        /// An empty aliasValue and aliasCopy are both replaced by InterfaceT's full name. Then,
        /// only on the first call for this interface type, that alias is recorded as its default
        /// and its alias ID is mapped to InterfaceT if the ID is still free. The method always
        /// returns typeof(InterfaceT), even when the alias already maps to a different type.
        /// Example: Resolve&lt;IFoo&gt;() with "" gives alias "Ns.IFoo", and
        /// map[aliasId("Ns.IFoo")] = IFoo.
        /// </summary>
        private static Type AddDefaultInterfaceType<InterfaceT>(ref string aliasValue,
                                        ref string aliasCopy, ref KeyValueList<int, Type> map,
                                        ref AutoID<string> autoID)
        {
            Type interfaceT = typeof(InterfaceT);

            if (aliasValue.IsNullOrEmpty())
            {
                if (!fullNameCaches.IsContainsKey(interfaceT))
                {
                    fullNameCaches[interfaceT] = interfaceT.FullName;
                }

                var typeName = fullNameCaches[interfaceT];

                aliasCopy = typeName;
                aliasValue = typeName;
            }

            var defaultAliasDic = Singletons<IOCManager>.Instance.mDefaultInterfaceTypeAlias;

            if (!defaultAliasDic.IsContainsKey(interfaceT))
            {
                defaultAliasDic[interfaceT] = aliasValue;

                int aliasId = autoID.GetID(ref aliasValue);

                if (!map.IsContainsKey(aliasId))
                {
                    map[aliasId] = interfaceT;
                }
            }

            return interfaceT;
        }

        /// <summary>
        /// aliasCopy starts as the caller's alias and changes only in the empty-alias path, where
        /// it becomes the type's full name, as does alias itself. A non-empty alias that already
        /// maps to a type returns that cached type, which can differ from InterfaceT. An unmapped
        /// alias goes to AddDefaultInterfaceType, which may register it as InterfaceT's default.
        /// </summary>
        public static Type GetCachedInterfaceType<InterfaceT>(ref string alias, ref string aliasCopy)
        {
            aliasCopy = alias;

            Type interfaceT;

            string aliasValue = alias;

            AutoID<string> autoID = Singletons<IOCManager>.Instance.aliasMap;

            KeyValueList<int, Type> map = Singletons<IOCManager>.Instance.mContainerCachedTypesByAlias;


            if (aliasValue.IsNullOrEmpty())
            {
                interfaceT = AddDefaultInterfaceType<InterfaceT>(ref aliasValue, ref aliasCopy, ref map, ref autoID);
                alias = aliasValue;
            }

            else
            {
                int aliasID = autoID.GetID(ref aliasValue);

                if (map.IsContainsKey(aliasID))
                {
                    interfaceT = map[aliasID];
                }
                else
                {
                    interfaceT = AddDefaultInterfaceType<InterfaceT>(ref aliasValue, ref aliasCopy, ref map, ref autoID);
                }
            }

            return interfaceT;
        }


        public IOCManager()
        {
            // Caches the priority attribute type that AddContainer looks up on each container's
            // runtime type.
            mInitPriorType = typeof(ContainerInitPriority);
        }

        /// <summary>
        /// The cast throws InvalidCastException when the container registered under that name is
        /// not a ContainerT.
        /// </summary>
        public static ContainerT GetContainer<ContainerT>() where ContainerT : IContainerIOC
        {
            string typeName = typeof(ContainerT).FullName;

            return (ContainerT)(Singletons<IOCManager>.Instance.Containers[typeName]);
        }

        public static ContainerT GetContainerByKey<ContainerT>(ContainerID resolveKey) where ContainerT : IContainerIOC
        {
            // Looks up in ResolveKeys; a missing key gives whatever ContainerRef.Get returns, and
            // the cast keeps null as null.
            return (ContainerT)Singletons<IOCManager>.Instance.GetContainerByResolveKey(resolveKey, MODE_RESOLVER);
        }

        public static ContainerT GetContainerByAppointerKey<ContainerT>(ContainerID appointKey) where ContainerT : IContainerIOC
        {
            return (ContainerT)Singletons<IOCManager>.Instance.GetContainerByResolveKey(appointKey, MODE_APPOINTER);
        }

        /// <summary>
        /// Clearing IsContainersFinished first makes OnContainersReady calls made from now on wait
        /// for the next sort pass.
        /// </summary>
        public static void Add(IContainerIOC container)
        {
            Singletons<IOCManager>.Instance.IsContainersFinished = false;
            Singletons<IOCManager>.Instance.AddContainer(container);
        }

        /// <summary>
        /// A null delegate is ignored; otherwise NotificationContainer must already be set, or the
        /// call throws NullReferenceException.
        /// </summary>
        public static void AddNotices(NoticeDelegate onNotifcations)
        {
            if (onNotifcations == null)
            {
                return;
            }

            var notificationManager = Singletons<IOCManager>.Instance.NotificationContainer;

            notificationManager.AddNotices(onNotifcations);
        }

        public static void RemoveNotices(int noticeName, NoticeDelegate onNotifcations)
        {
            if (onNotifcations == null)
            {
                return;
            }

            var notificationManager = Singletons<IOCManager>.Instance.NotificationContainer;

            notificationManager.RemoveNotice(noticeName, onNotifcations);
        }

        public INotificationIOC NotificationContainer { get; set; }

        public static void SendNotice(INotice notice)
        {
            // Dispatches through the notification container's "OnSendNotice" appointer;
            // NotificationContainer must be set.
            Singletons<IOCManager>.Instance.NotificationContainer.Appoint<INotice>("OnSendNotice", notice);
        }

        /// <summary>
        /// Uses the notice registered under the alias "Notice"; like the generic overload it
        /// skips a missing notice and stores the notice back after dispatch.
        /// </summary>
        public static void SendNotice(int noticeName)
        {
            var notice = Resolve<INotice>("Notice");
            if (notice == null)
            {
                return;
            }
            notice.SetNoticeName(noticeName);

            Singletons<IOCManager>.Instance.NotificationContainer.Appoint<INotice>("OnSendNotice", notice);
            Store<INotice>("Notice", notice as IPoolItem);
        }

        /// <summary>
        /// Resolves a T notice for alias and resolverName, fills in its name and sender, and
        /// dispatches it. It then hands it back through Store, which pools or reclaims it. Nothing
        /// is sent or stored when resolution yields null.
        /// </summary>
        public static void SendNotice<T>(int noticeName, string alias = "", INoticeSender noticeSender = null, string resolverName = "") where T : INotice
        {
            var notice = Resolve<T>(alias, resolverName);

            if (notice != null)
            {
                notice.SetNoticeName(noticeName);
                notice.NoticeSender = noticeSender;
                SendNotice(notice);

                Store<T>(alias, notice as IPoolItem);
            }
        }

        /// <summary>
        /// Same flow with an IValueHolder carrying value. Here Store sits outside the null check,
        /// so it runs whether or not a holder was resolved.
        /// </summary>
        public static void SendNotice<ValueT>(int noticeName, ValueT value, string alias = "", INoticeSender noticeSender = null, string resolverName = "")
        {
            var valueHolder = Resolve<IValueHolder<ValueT>>(alias, resolverName);

            if (valueHolder != null)
            {
                valueHolder.SetValue(value);
                valueHolder.SetNoticeName(noticeName);
                valueHolder.NoticeSender = noticeSender;

                SendNotice(valueHolder);
            }
            Store<IValueHolder<ValueT>>(alias, valueHolder);
        }

        private bool mIsContainersFinished = false;

        public bool IsContainersFinished { get => mIsContainersFinished; set => mIsContainersFinished = value; }

        /// <summary>
        /// Runs the callback at once if the last sort pass completed; otherwise queues it on
        /// OnContainerFinished, where it runs once.
        /// </summary>
        public static void OnContainersReady(Action OnContainersReady)
        {
            if (Singletons<IOCManager>.Instance.IsContainersFinished)
            {
                OnContainersReady();
            }

            else
            {
                AddContainersReady(OnContainersReady);
            }
        }

        /// <summary>
        /// Builds the key from the interface ID and aliasCopy, and looks it up in ResolveKeys.
        /// Example: Resolve&lt;IFoo&gt;() gives the key (id(IFoo), "Ns.IFoo"). No container returns
        /// default(InterfaceT). The container receives alias after the empty-to-full-name rewrite.
        /// </summary>
        public static InterfaceT Resolve<InterfaceT>(string alias = "", string resolverName = "")
        {
            string aliasCopy = string.Empty;
            Type interfaceT = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resolveType = GetResolveKey(ref interfaceT);

            ContainerID key = Pooling<ContainerID>.From();
            key.Reinit(resolveType, aliasCopy);

            var iocContainer = Singletons<IOCManager>.Instance.GetContainerByResolveKey(key, MODE_RESOLVER);

            if (iocContainer == null)
            {
                return default(InterfaceT);
            }

            return iocContainer.Resolve<InterfaceT>(interfaceT, resolveType, alias, resolverName);
        }

        /// <summary>
        /// Uses the same key as Resolve, but calls the container without a null check, so a
        /// container must already be registered for the key in ResolveKeys.
        /// </summary>
        public static void AddResolve<InterfaceT>(object binder, ContainerIOCDelegate<InterfaceT> appoint,
                                    string resolverName = "", string alias = "", bool onlyOnce = false)
        {
            string aliasCopy = string.Empty;
            Type interfaceT = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resolveType = GetResolveKey(ref interfaceT);

            ContainerID key = Pooling<ContainerID>.From();
            key.Reinit(resolveType, aliasCopy);

            var iocContainer = GetContainerByKey<IContainerIOC>(key);

            iocContainer.AddResolve<InterfaceT>(binder, appoint, resolverName, alias, onlyOnce);
        }


        /// <summary>
        /// index is passed to the container unchanged; as with AddResolve, the container for the
        /// key must already exist.
        /// </summary>
        public static void RemoveResolve<InterfaceT>(int index = -1 , string alias = "", string resolverName = "")
        {
            string aliasCopy = string.Empty;
            Type interfaceT = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resolveType = GetResolveKey(ref interfaceT);

            ContainerID key = Pooling<ContainerID>.From();
            key.Reinit(resolveType, aliasCopy);

            var iocContainer = GetContainerByKey<IContainerIOC>(key);

            iocContainer.RemoveResolve<InterfaceT>(index, alias, resolverName);
        }

        /// <summary>
        /// A non-empty override wins; otherwise the delegate's method name becomes the appointer
        /// name, so a handler method named OnSendNotice answers Appoint("OnSendNotice", ...).
        /// </summary>
        public static string GetAppointerDelegateName<InterfaceT>(ref ContainerIOCDelegate<InterfaceT> appointerDeglete, ref string appointNameOverride)
        {
            if (!appointNameOverride.IsNullOrEmpty())
            {
                return appointNameOverride;
            }

            var appointerName = appointerDeglete.Method.Name;

            return appointerName;
        }

        /// <summary>
        /// Key is (appoint-name ID or int.MaxValue, key), looked up in the appointer cache. A
        /// missing container logs code 2 and returns default. Otherwise the container's return
        /// value is passed on.
        /// </summary>
        public static InterfaceT Appoint<InterfaceT>(string key, InterfaceT target = default(InterfaceT),
                                                    string alias = "")
        {
            int appointerName = GetAppointNameForInvoke<InterfaceT>(ref key, ref alias);

            ContainerID containerInfoKey = Pooling<ContainerID>.From();
            containerInfoKey.Reinit(appointerName, key);

            var iocContainer = Singletons<IOCManager>.Instance.GetContainerByResolveKey(containerInfoKey, MODE_APPOINTER);

            if (iocContainer == null)
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 2, appointerName.ToString());
                return default(InterfaceT);
            }

            return iocContainer.Appoint<InterfaceT>(key, target);
        }

        /// <summary>
        /// Resolves a value holder by alias, loads target into it and appoints it under
        /// appointAlias. The value is read back afterwards, because the appointer can change it
        /// through the holder. The holder is then returned through Store, and with no holder
        /// default(ValueType) is returned.
        /// </summary>
        public static ValueType Emit<ValueType>(string key, ValueType target = default(ValueType), string alias = "", string appointAlias = "")
        {
            var valueHolder = Resolve<IValueHolder<ValueType>>(alias);

            bool hasValueHolder = valueHolder != null;

            if (valueHolder != null)
            {
                valueHolder.SetValue(target);
                Appoint<IValueHolder<ValueType>>(key, valueHolder, appointAlias);
            }

            var value = !hasValueHolder ? default(ValueType) : valueHolder.GetValue();

            Store<IValueHolder<ValueType>>(alias, valueHolder);

            return value;
        }

        public static ResultT Emit<ValueType, ResultT>(string key, ValueType target = default(ValueType), string alias = "", string appointAlias = "")
        {
            var valueHolder = Resolve<IValueHolder<ValueType, ResultT>>(alias);

            bool hasValueHolder = valueHolder != null;

            if (valueHolder != null)
            {
                valueHolder.SetValue(target);
                // The holder returned by the appoint call takes the place of the local one; a null
                // return keeps the local one.
                var appointedHolder = Appoint<IValueHolder<ValueType, ResultT>>(key, valueHolder, appointAlias);
                if (appointedHolder != null)
                {
                    valueHolder = appointedHolder;
                }
            }

            // Result comes from the holder after the appoint call; when no holder was resolved it
            // is default(ResultT).
            var result = !hasValueHolder ? default(ResultT) : valueHolder.Result;

            Store<IValueHolder<ValueType, ResultT>>(alias, valueHolder);

            return result;
        }

        /// <summary>
        /// Returns true only when the container's resolvable for aliasCopy has a PoolingCommon; the
        /// item then goes back to that pool. Otherwise the item is reclaimed as IDispose and false
        /// is returned. With no container it returns false and leaves the item alone.
        /// </summary>
        public static bool Store<InterfaceT>(string alias, IPoolItem poolItem)
        {
            string aliasCopy = string.Empty;
            Type interfaceT = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resolveType = GetResolveKey(ref interfaceT);

            ContainerID key = Pooling<ContainerID>.From();
            key.Reinit(resolveType, aliasCopy);

            var iocContainer = GetContainerByKey<IContainerIOC>(key);

            if (iocContainer == null)
            {
                return false;
            }

            // aliasCopy is the caller's alias, or the interface's full name when the alias was
            // empty, so it matches the alias used at Resolve.
            var resolvamble = iocContainer.GetResolvable(ref aliasCopy);

            bool hasPoolingCommon = resolvamble != null && resolvamble.PoolingCommon != null;

            if (hasPoolingCommon)
            {
                resolvamble.PoolingCommon.ToPooling(ref poolItem);

                return hasPoolingCommon;
            }

            Utils.Reclaim(poolItem as IDispose);

            return hasPoolingCommon;
        }

        /// <summary>
        /// Finds the container exactly as Appoint does; overrideInterfaceT is not read here.
        /// </summary>
        public static InterfaceT AppointAndRemove<InterfaceT>(string key, InterfaceT target = default(InterfaceT),
                                                      string alias = "", Type overrideInterfaceT = null)
        {
            int appointerName = GetAppointNameForInvoke<InterfaceT>(ref key, ref alias);

            ContainerID containerInfoKey = Pooling<ContainerID>.From();
            containerInfoKey.Reinit(appointerName, key);

            var iocContainer = Singletons<IOCManager>.Instance.GetContainerByResolveKey(containerInfoKey, MODE_APPOINTER);

            if (iocContainer == null)
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 2, appointerName.ToString());
                return default(InterfaceT);
            }

            return iocContainer.AppointAndRemove<InterfaceT>(key, target);
        }

        private static void AddContainersReady(Action action)
        {
            // Callbacks added here stay until the next completed sort pass runs them and clears
            // the delegate.
            Singletons<IOCManager>.Instance.OnContainerFinished += action;
        }

        public static void RemoveContainersReady(Action action)
        {
            if (Singletons<IOCManager>.Instance.OnContainerFinished != null)
            {
                Singletons<IOCManager>.Instance.OnContainerFinished -= action;
            }
        }

        /// <summary>
        /// 向容器容器添加解决容器。
        /// </summary>
        /// <param name="container">容器。</param>
        public void AddContainer(IContainerIOC container)
        {
            // A non-null container whose name is already registered is dropped; duplicates within
            // one pending batch are filtered later in SortContainerForPriority.
            if (container != null && Containers.IsContainsKey(container.ContainerName))
            {
                return;
            }

            if (container == null)
            {
                // A null argument is replaced by a fresh ContainerIOC, which is queued like any
                // other container.
                container = new ContainerIOC();
            }

            // Only the container's own class is searched (inherit false); without the attribute,
            // ContainerInitPrioriity keeps the container's own value.
            mInitPriorAttrs = container.GetType().GetCustomAttributes(mInitPriorType, false);
            
            if(mInitPriorAttrs.Length > 0)
            {
                mPriorAttributesItem = mInitPriorAttrs[0] as ContainerInitPriority;

                if(mPriorAttributesItem != null)
                {
                    int priority = mPriorAttributesItem.Priority;
                    container.ContainerInitPrioriity = priority;
                }
            }

            mNewContainers.Add(container);

            // Only the first add since the last check schedules CheckContainerList; containers
            // added before it runs join the same batch.
            if (!mCanCheckContaienrs)
            {
                mCanCheckContaienrs = true;
                Singletons<GameUpdater>.Instance.CallLater(CheckContainerList);
            }

            // Dropping the attribute array keeps no reference to it between calls.
            mInitPriorAttrs = null;
        }

        /// <summary>
        /// Takes the pending batch from mNewContainers through Utils.CloneFrom and copies its
        /// non-null entries into mWillSortContainers. It then resets the scheduling flag so the
        /// next AddContainer schedules a fresh check. Sorting is deferred to another CallLater.
        /// </summary>
        private void CheckContainerList(int obj)
        {
            Utils.CloneFrom(ref mWillCheckContainers, ref mNewContainers, true);

            int count = mWillCheckContainers.Count;

            if (count > 0)
            {
                IContainerIOC container = null;

                for (int i = 0; i < count; i++)
                {
                    container = mWillCheckContainers[i];

                    if (container == null)
                    {
                        continue;
                    }

                    mWillSortContainers.Add(container);
                }
            }

            mWillCheckContainers.Clear();

            mCanCheckContaienrs = false;

            
            Singletons<GameUpdater>.Instance.CallLater(SortContainerForPriority);
        }

        /// <summary>
        /// Returns early while mNewContainers still holds containers, leaving mWillSortContainers
        /// untouched for a later pass.
        /// </summary>
        private void SortContainerForPriority(int time)
        {
            if (mNewContainers.Count > 0)
            {
                return;
            }

            // Higher priority first: priorities 5, 10 and 0 become 10, 5, 0. List.Sort is not
            // stable, so containers with equal priority may swap order.
            mWillSortContainers.Sort(ComparerPriority);

            IContainerIOC container = null;
            var containers = mWillSortContainers.Count;

            // First pass registers and starts each container whose name is still free; a
            // same-named duplicate is skipped and not started.
            for (int i = 0; i < containers; i++)
            {
                container = mWillSortContainers[i];
               
                if (container == null || container != null && Containers.IsContainsKey(container.ContainerName))
                {
                    continue;
                }

                Containers[container.ContainerName] = container;
                container.Start();
            }

            // Finish runs only after every container in the batch has been registered and started.
            // It is called on every non-null entry, including any duplicates skipped above.
            for(int i = 0; i < containers; i++)
            {
                container = mWillSortContainers[i];

                if (container == null)
                {
                    continue;
                }

                container.Finish();
            }

            mWillSortContainers.Clear();

            IsContainersFinished = true;

            // Ready callbacks fire once and are cleared, so a later pass only runs callbacks
            // queued after this one.
            if (OnContainerFinished != null)
            {
                OnContainerFinished();
                OnContainerFinished = null;
            }

            // Each completed pass hands OnApplicationExited to AddNotices, so
            // NotificationContainer must be set by the time sorting ends.
            IOCManager.AddNotices(OnApplicationExited);
        }

        [RegisterNotification((int)NoticeType.APPLICATION_QUIT, true, NoticeTriggleMode.NOTICE_TRIGGLE_ONCE, false)]
        private void OnApplicationExited(ref INotice param)
        {
            mCanCheckContaienrs = false;
            IsContainersFinished = false;

            ResolveKeys.Clear(true);
            mContainerCacheByResolvingID.Clear(true);
            mContainerCacheByAppointerID.Clear(true);

            mDefaultInterfaceTypeAlias.Clear(true);
            mContainerCachedTypesByAlias.Clear(true);

            mNewContainers.Clear();
            mWillCheckContainers.Clear();
            mWillSortContainers.Clear();

            mTempContainerCacheMap = null;

            OnContainerFinished = null;

            // The count is taken before the loop, and Containers is cleared only after every
            // container has been disposed.
            int containers = Containers.Keys.Count;

            for(int i = 0; i < containers; i++)
            {
                Containers[Containers.Keys[i]].Dispose();
            }

            Containers.Clear(true);
        }

        /// <summary>
        /// Returns the container cached under key in the cache chosen by mode; the mode constants
        /// are the three cases handled.
        /// </summary>
        public IContainerIOC GetContainerByResolveKey(ContainerID key, int mode)
        {
            switch (mode)
            {
                case MODE_RESOLVER:
                    mTempContainerCacheMap = ResolveKeys;
                    break;

                case MODE_RESOLVING:
                    mTempContainerCacheMap = mContainerCacheByResolvingID;
                    break;

                case MODE_APPOINTER:
                    mTempContainerCacheMap = mContainerCacheByAppointerID;
                    break;
            }

            return mTempContainerCacheMap.Get(key);
        }

        public void RemoveContainerInfoKey(ContainerID key, int mode)
        {
            switch (mode)
            {
                case MODE_RESOLVER:
                    mTempContainerCacheMap = ResolveKeys;
                    break;

                case MODE_RESOLVING:
                    mTempContainerCacheMap = mContainerCacheByResolvingID;
                    break;

                case MODE_APPOINTER:
                    mTempContainerCacheMap = mContainerCacheByAppointerID;
                    break;
            }

            // Logs code 3 with the resolve ID when the key was not in the chosen cache.
            if (!mTempContainerCacheMap.Remove(key))
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 3, key.resolveID.ToString());
                return;
            }
        }

        public void AddContainerInfoKey(ContainerID key, IContainerIOC container, int mode)
        {
            switch (mode)
            {
                case MODE_RESOLVER:
                    mTempContainerCacheMap = ResolveKeys;
                    break;

                case MODE_RESOLVING:
                    mTempContainerCacheMap = mContainerCacheByResolvingID;
                    break;

                case MODE_APPOINTER:
                    mTempContainerCacheMap = mContainerCacheByAppointerID;
                    break;
            }

            // Logs code 4 with the resolve ID and container name when ContainerRef.Add reports
            // failure.
            if (!mTempContainerCacheMap.Add(key, container))
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterIOC>.Instance, 4, key.resolveID.ToString(), container.ContainerName);
                return;
            }
        }

        /// <summary>
        /// Orders by descending ContainerInitPrioriity, so higher-priority containers register,
        /// start and finish first.
        /// </summary>
        private int ComparerPriority(IContainerIOC x, IContainerIOC y)
        {
            if (x.ContainerInitPrioriity > y.ContainerInitPrioriity)
            {
                return -1;
            }

            if (x.ContainerInitPrioriity < y.ContainerInitPrioriity)
            {
                return 1;
            }

            return 0;
        }
    }
}
