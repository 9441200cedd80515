/*
 * Exposes entity, component and system operations as static and extension methods, each of which
 * forwards to IOCManager as a named Emit, Appoint or Resolve call; the real work happens in
 * whatever handles those names. Systems added before the IOC containers finish are queued and
 * flushed by a single container-ready callback. Creating an entity by name clones the prefab named
 * through SetEmptyEntitasPrefabName, so that name must be set before UpdateEntitas meets a missing
 * entity. AddToEntitas sends component attachment together with the "SystemChanged" notices, and
 * lookups by name return the first component found.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.IOC;
using Jalnera.Applications.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;
using static Jalnera.Framework.Tools.Utils;
using static Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>;
using static Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterBaseApp>;
/// <summary>
/// Finess ECS
/// 次数FINESS指对Entitas组件驱动的游戏引擎层项目
/// 原则上认为UI显示的必须是Entitas实体
/// Entitas表现为GameObject
/// 负责GameObject有3种结果：
/// 1. 附加Entitas组件，驱动其显示结果（依靠Entitas组件表现，没有系统监控）
/// 2. 附加Entitas系统，接收Entitas组件，并由Entitas组件触发显示结果（依靠Entitas系统表现，必须依赖系统监控）
/// 3. 附加Entitas MonoBehavior，立即在GameObject上输出可视表现（不依赖任何Entitas对象）
/// </summary>
public static class FinessECS //Finess Entitas Component Sytem
{
    /// <summary>
    /// Name of the prefab that both UpdateEntitas overloads clone when no entity with the requested
    /// name exists.
    /// </summary>
    static string emptyEntitasPrefabName = string.Empty;

    /// <summary>
    /// 设置空实体预制体名称，以便用于动态载入创建
    /// </summary>
    /// <param name="value"></param>
    public static void SetEmptyEntitasPrefabName(string value)
    {
        emptyEntitasPrefabName = value;
    }

    #region Entitas_System
    //系统正确的添加时机应该在Container初始化完成时
    static List<IEntitasSystem> willAddSystems = new List<IEntitasSystem>();
    /// <summary>
    /// Keeps the container-ready callback registered at most once, however many systems are queued.
    /// </summary>
    static bool isAddContainerReadyCallback = false;
    static void AddSystemWhenContaienrReady()
    {
        // The count is taken before the loop, so only the systems queued so far are passed to
        // AddSystem; Clear then empties the queue.
        int Count = willAddSystems.Count;
        for (int i = 0; i < Count; i++)
        {
            AddSystem(willAddSystems[i]);
        }

        willAddSystems.Clear();
    }
    /// <summary>
    /// 添加系统
    /// </summary>
    /// <param name="target"></param>
    public static void AddSystem(IEntitasSystem target)
    {
        // Once the containers are finished, the system goes out at once as an "AddEntitasSystem"
        // notice; before that it waits in willAddSystems.
        if (Singletons<IOCManager>.Instance.IsContainersFinished)
        {
            IOCManager.Emit<IEntitasSystem>("AddEntitasSystem", target, "GetEntitasSystemNotice", "");
        }
        else
        {
            willAddSystems.Add(target);
            // Registration happens only for the first queued system; later systems join the same
            // list.
            if (!isAddContainerReadyCallback)
            {
                isAddContainerReadyCallback = true;
                IOCManager.OnContainersReady(AddSystemWhenContaienrReady);
            }
        }
    }

    /// <summary>
    /// 移除系统
    /// </summary>
    /// <param name="target"></param>
    public static void RemoveSystem(IEntitasSystem target)
    {
        IOCManager.Emit<IEntitasSystem>("RemoveEntitasSystem", target, "GetEntitasSystemNotice", "");
    }

    /// <summary>
    /// 获取指定系统
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static T GetSystem<T>(string key) where T : IEntitasSystem
    {
        // The cast throws InvalidCastException when the system returned for the key is not a T.
        return (T)IOCManager.Emit<string, IEntitasSystem>("GetEntitasSystem", key, "GetEntitasSystemNotice_R", "");
    }

    /// <summary>
    /// 监控到系统变化（底层应该注入Entitas对象）
    /// </summary>
    /// <param name="systemNames"></param>
    public static void SystemChanged(params string[] systemNames)
    {
        int length = systemNames.Length;
        if (length == 0)
        {
            return;
        }
        // Both branches emit one "SystemChanged" notice per name, in array order; an empty array
        // emits nothing and skips the reclaim below.
        if (length == 1)
        {
            IOCManager.Emit<string>("SystemChanged", systemNames[0], "GetStringNotice", "");
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                IOCManager.Emit<string>("SystemChanged", systemNames[i], "GetStringNotice", "");
            }
        }
        Utils.Reclaim(ref systemNames, true, false);
    }

    #endregion

    #region Entitas_Object
    /// <summary>
    /// 更新Entitas，附加新的组件
    /// </summary>
    /// <param name="entitasName"></param>
    /// <param name="systemWillChange"></param>
    /// <param name="components"></param>
    /// <returns></returns>
    public static GameObject UpdateEntitas(this string entitasName, string[] systemWillChange = null, params IEntitasComponent[] components)
    {
        // A found entity is reused; otherwise a fresh clone of the empty-entity prefab becomes the
        // entity. In both cases it is renamed to entitasName before the components are attached.
        GameObject entitas = FindEntitas(entitasName);
        if (entitas == null)
        {
            entitas = Singletons<AssetBundlesManager>.Instance.GetSysPrefabClone(emptyEntitasPrefabName);
        }

        entitas.name = entitasName;
        AddToEntitas(components, entitas, systemWillChange);
        return entitas;
    }

    /// <summary>
    ///  更新Entitas，附加新的组件并返回附加在上面的组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="entitasName"></param>
    /// <param name="systemWillChange"></param>
    /// <param name="components"></param>
    /// <returns></returns>
    public static T UpdateEntitas<T>(string entitasName, string[] systemWillChange = null, params IEntitasComponent[] components) where T : Component
    {
        // Returns the T component on the entity, whether it already existed or was newly cloned.
        T temporary = null;
        GameObject entitas = FindEntitas(entitasName);
        if (entitas == null)
        {
            // A new entity is reached through the clone's T component, while an existing one is
            // asked with GetComponent, which gives null when it has no T.
            temporary = Singletons<AssetBundlesManager>.Instance.GetSysPrefabScriptRawClone<T>(emptyEntitasPrefabName);
            entitas = temporary.gameObject;
        }
        else
        {
            temporary = entitas.GetComponent<T>();
        }
        entitas.name = entitasName;
        AddToEntitas(components, entitas, systemWillChange);
        return temporary;
    }

    /// <summary>
    /// 查找Entitas
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static GameObject FindEntitas(string name)
    {
        return IOCManager.Emit<string, GameObject>("GetEntitas", name, "GetGameObjectNotice_string", "");
    }

    /// <summary>
    /// 为Entitas添加组件及监听系统
    /// </summary>
    /// <param name="target"></param>
    /// <param name="systemsWillChange"></param>
    public static void AddComponent(IEntitasComponent target, params string[] systemsWillChange)
    {
        // Systems are notified before the component is added, which is the reverse of
        // AddToEntitas, where components are attached first and systems notified after.
        if (systemsWillChange.Length != 0)
        {
            SystemChanged(systemsWillChange);
        }
        IOCManager.Emit<IEntitasComponent>("AddEntitasComponent", target, "GetEntiatasComponentNotice", "");
    }

    /// <summary>
    /// 为Entitas分别添加组件
    /// </summary>
    /// <param name="entitas"></param>
    /// <param name="targets"></param>
    public static void AddComponent(GameObject entitas, params IEntitasComponent[] targets)
    {
        // A param object resolved by its IOC name carries the entity and its components together
        // in one "AddEntitasComponentByGameObject" appointment.
        IEntitasComponentParam pair = IOCManager.Resolve<IEntitasComponentParam>("GameObjectComponentPair", "");
        pair.Reinit(entitas, targets);
        IOCManager.Appoint<IEntitasComponentParam>("AddEntitasComponentByGameObject", pair, "GameObjectComponentPair");
    }

    /// <summary>
    /// 移除E组件
    /// </summary>
    /// <param name="target"></param>
    /// <param name="isDisposeComponent">是否也释放组件</param>
    /// <param name="isDestroyEntitas">是否销毁Entitas</param>
    public static void RemoveComponent(IEntitasComponent target, bool isDisposeComponent = false, bool isDestroyEntitas = false)
    {
        //发出通知：移除entitas组件
        IOCManager.Emit<IEntitasComponent>("RemoveEntitasComponent", target, "GetEntiatasComponentNotice", "");
        // The entity is read after the remove notice has gone out and before the component is
        // reclaimed, so it is still at hand for destruction.
        GameObject entitas = target.Entitas;
        if (isDisposeComponent)
        {
            // The cast throws InvalidCastException when isDisposeComponent is set for a component
            // that does not implement IDispose.
            Utils.Reclaim((IDispose)target);
        }
        if (isDestroyEntitas)
        {
            // Unity's Destroy takes effect at the end of the current frame, not immediately.
            GameObject.Destroy(entitas);
        }
    }

    /// <summary>
    /// 从Entitas上移除指定ID表示的组件
    /// </summary>
    /// <param name="entitas"></param>
    /// <param name="componentIDs"></param>
    /// <returns></returns>
    public static IEntitasComponent[] RemoveComponent(GameObject entitas, int[] componentIDs)
    {
        //初始化移除组建通知参数
        EntitasComponentPair pair = Pooling<EntitasComponentPair>.From();
        // The pair is taken from a pool and returned right after the emit, so handlers of
        // "RemoveComponentFromEntitas" can use it only during the call; RemoveAllUI passes an
        // empty ID array here.
        pair.Reinit(entitas, null);
        pair.ComponentIDs = componentIDs;
        //发出通知，移除entitas组件
        IEntitasComponent[] entitasComponents = IOCManager.Emit<EntitasComponentPair, IEntitasComponent[]>("RemoveComponentFromEntitas", pair, "ComponentPair_EntitasComponent[]", "");
        Pooling<EntitasComponentPair>.To(pair);
        //返回移除的Entitas组件对象
        return entitasComponents;
    }

    /// <summary>
    /// 获取指定ID的E组建
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="componentID"></param>
    /// <returns></returns>
    public static T GetComponet<T>(int componentID) where T : IEntitasComponent
    {
        // The cast throws when the component found for that ID is not a T.
        return (T)IOCManager.Emit<int, IEntitasComponent>("GetEntitasComponent", componentID, "GetEntiatasComponentNotice_R", "");
    }

    /// <summary>
    /// 根据GameObject名称查找一个Entitas组件列表
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static List<IEntitasComponent> GetComponents(string name)
    {
        // FindComponent treats a null result from here as no match.
        return IOCManager.Emit<string, List<IEntitasComponent>>("GetEntitasComponents", name, "GetEntiatasComponentLisNotice_R", "");
    }

    /// <summary>
    /// 在Entitas上查找组件名ID
    /// </summary>
    /// <param name="entitas"></param>
    /// <returns></returns>
    public static List<int> GetComponents(GameObject entitas)
    {
        // Components are looked up by the entity's instance ID rather than by its name.
        return IOCManager.Emit<int, List<int>>("GetComponentsInEntitas", entitas.GetInstanceID(), "GetIntListIntNotice_R", "");
    }

    /// <summary>
    /// 查找指定名称的第一个组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="searchName"></param>
    /// <returns></returns>
    public static T FindComponent<T>(string searchName) where T : IEntitasComponent
    {
        List<IEntitasComponent> list = GetComponents(searchName);
        // A null list gives default, but an empty list makes list[0] throw
        // ArgumentOutOfRangeException; when several components match, only the first is returned,
        // cast to T.
        if (list == null)
        {
            return default;
        }
        return (T)list[0];
    }


    #endregion

    #region Entitas_UI
    /// <summary>
    /// 获取属于该UI的UI代理对象
    /// </summary>
    /// <typeparam name="UIType"></typeparam>
    /// <param name="UIName"></param>
    /// <param name="systemsWillChange"></param>
    /// <returns></returns>
    public static IUIAgent GetUIAgent<UIType>(this string UIName, params string[] systemsWillChange) where UIType : IUIAgent, new()
    {
        //没有将会监控的系统，通知UIAgent不会起到实际作用
        Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, -1, systemsWillChange.Length == 0, "warning: Noting system changed, ui agent won't be work.");
        IUIAgent target = FindComponent<IUIAgent>(UIName);
        //如果UIAgent不存在，则创建一个属于该UI的UIAgent对象，并位其设置UI对象、UIName对象
        if (target == null)
        {
            // A new agent is created only when none is found, and its object name, UI name and
            // search name are all set to UIName.
            target = new UIType();
            ((IEntitasComponent)target).gameObject.name = UIName;
            target.SetUIName(UIName);
            target.SearchName = UIName;

            // Without systems to notify, the new agent is returned without being attached to any
            // entity.
            if (systemsWillChange.Length != 0)
            {
                UIName.UpdateEntitas(systemsWillChange, target);
            }
        }
        return target;
    }

    /// <summary>
    /// 将一个特定组件附加到某个Entitas上 ,并将通知系统
    /// </summary>
    /// <param name="component">Entitas组件</param>
    /// <param name="entitas">Entitas</param>
    /// <param name="systemWillChange">将要更改的系统</param>
    public static void AddToEntitas(this IEntitasComponent component, GameObject entitas, string[] systemWillChange = null)
    {
        // Attaches the single component by passing it through AddComponent's params array, then
        // notifies systems only when a list of names is given.
        AddComponent(entitas, component);
        if (systemWillChange != null)
        {
            systemWillChange.SystemsChanged();
        }
    }
    /// <summary>
    /// 将一组特定组件附加到某个Entitas上 ,并将通知系统
    /// </summary>
    /// <param name="components"></param>
    /// <param name="entitas"></param>
    /// <param name="systemWillChange"></param>
    public static void AddToEntitas(this IEntitasComponent[] components, GameObject entitas, string[] systemWillChange = null)
    {
        AddComponent(entitas, components);
        if (systemWillChange != null)
        {
            systemWillChange.SystemsChanged();
        }
    }
    /// <summary>
    /// 查找指定名称的第一个组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="searchname"></param>
    /// <returns></returns>
    public static T SearchComponent<T>(this string searchname) where T : IEntitasComponent
    {
        // Same lookup as FindComponent, with the same exception when the list is empty.
        return FindComponent<T>(searchname);
    }
    /// <summary>
    /// 断开Entitas上的指定组件
    /// </summary>
    /// <param name="target"></param>
    /// <param name="isDisposeComponent"></param>
    /// <param name="isDestroyEntitas"></param>
    public static void ReleaseComponent(this IEntitasComponent target, bool isDisposeComponent, bool isDestroyEntitas)
    {
        RemoveComponent(target, isDisposeComponent, isDestroyEntitas);
    }

    /// <summary>
    /// 发出要修改系统的通知
    /// </summary>
    /// <param name="target"></param>
    /// <param name="systemNames"></param>
    public static void SystemChanged(this IEntitasComponent target, params string[] systemNames)
    {
        // target itself is not used; only the names are passed on.
        SystemChanged(systemNames);
    }

    /// <summary>
    /// 发出要修改系统的通知
    /// </summary>
    /// <param name="systemName"></param>
    public static void SystemChanged(this string systemName)
    {
        // Sends a single notice directly, without the reclaim step that the array overload
        // performs.
        IOCManager.Emit<string>("SystemChanged", systemName, "GetStringNotice", "");
    }

    /// <summary>
    /// 发出要修改系统的通知
    /// </summary>
    /// <param name="systemNames"></param>
    public static void SystemsChanged(this string[] systemNames)
    {
        SystemChanged(systemNames);
    }

    /// <summary>
    /// 系统有效化 
    /// </summary>
    /// <param name="target"></param>
    public static void Active(this IEntitasSystem target)
    {
        // IsActive is set before AddSystem, so the system is already active while it waits in the
        // queue or goes out as a notice.
        target.IsActive = true;
        AddSystem(target);
    }
    #endregion
}
