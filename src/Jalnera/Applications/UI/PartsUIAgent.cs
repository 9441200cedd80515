/*
 * Wraps a UI panel in an agent object that owns one helper GameObject, taken from a shared pool
 * when the pool supplies one and created otherwise. The agent tracks the panel's name, asset
 * bundle name, open/close flags and callbacks. SetEntitas reparents the helper under an entity.
 * Dispose first runs the overridable Purge hook, then returns the helper to the pool or destroys
 * it, depending on where it came from. Setting Vaild to false clears the open state and both
 * callbacks, and Release hands the agent to FinessECS for removal.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Applications.UI
{
    public class PartsUIAgent : IUI, IUIAgent, IVaildabel, IOpenable
    {
        public bool IsViewVisible { get; set; } = true;

        /// <summary>
        /// Pool key used both to fetch the helper in the constructor and to return it in
        /// RevertGameObject, so the two uses must stay equal.
        /// </summary>
        private const int POOLTYPE_VIEW_ENTITAS_GENERAL = -7002;

        /// <summary>
        /// One template shared by every agent and passed by reference to the pool on each fetch.
        /// </summary>
        private static GameObject entitasTemplate = new GameObject();

        private bool mVaild;

        /// <summary>
        /// Records whether the helper came from the pool; RevertGameObject uses it to choose
        /// between returning the helper and destroying it.
        /// </summary>
        private bool mIsGameObjectFromPool;

        private string mABName;

        public bool Vaild
        {
            get => mVaild;
            set
            {
                // Turning validity off also drops the open/close flags and both callbacks, so a
                // later reopen starts without stale handlers.
                if (!value)
                {
                    IsOpen = false;
                    IsClose = false;
                    OnUIOpenCallback = null;
                    OnUIReleaseCallback = null;
                }
                mVaild = value;
            }
        }

        public string ABName
        {
            get => mABName;
            set
            {
                mABName = value;
                // The AND means IsFirstCreate can only go from true to false here. It stays true
                // while IsNullOrEmpty reports the name as empty, and the first non-empty name
                // clears it. Setting an empty name afterwards does not restore it.
                IsFirstCreate &= mABName.IsNullOrEmpty();
            }
        }

        public GameObject Entitas { get; private set; }

        public GameObject gameObject { get; private set; }

        public GameObject CustomUI { get; set; }

        public Action<INotice> OnUIOpenCallback { get; set; }

        public Action OnUIReleaseCallback { get; set; }

        public IUIEventArg UIEventArg { get; set; }

        public string SearchName { get; set; }

        public string UIName { get; private set; }

        public object UISender { get; set; }

        public bool IsOpen { get; set; }

        public bool IsClose { get; set; }

        public bool IsCustomUI { get; set; }

        public bool IsFirstCreate { get; set; }

        public bool WillRelease { get; set; }

        public List<string> ABUnloads { get; set; }

        public PartsUIAgent()
        {
            IsFirstCreate = true;
            gameObject = GameObjectPoolManager.Instance.FromPool(POOLTYPE_VIEW_ENTITAS_GENERAL, ref entitasTemplate);
            if (gameObject == null)
                gameObject = new GameObject();
            else
                mIsGameObjectFromPool = true;
        }

        public PartsUIAgent(string UINameValue, string ABNameValue = "") : this()
        {
            // Must be set before ABName below, because the ABName setter only ANDs into this flag;
            // with the default empty bundle name it stays true.
            IsFirstCreate = true;
            UIName = UINameValue;
            ABName = ABNameValue;
            SearchName = UIName;

            gameObject.name = UIName;
        }

        protected virtual void Purge()
        {

        }

        private void RevertGameObject()
        {
            if (mIsGameObjectFromPool)
                GameObjectPoolManager.Instance.ToPool(POOLTYPE_VIEW_ENTITAS_GENERAL, gameObject);
            else
                UnityEngine.Object.Destroy(gameObject);
        }

        public void Dispose()
        {
            // Purge runs first so overrides still see the agent's names, callbacks and GameObject
            // before they are cleared below.
            Purge();
            RevertGameObject();
            OnUIOpenCallback = null;
            OnUIReleaseCallback = null;
            IsCustomUI = false;
            UIName = string.Empty;
            ABName = string.Empty;
            SearchName = string.Empty;
            UISender = null;
            UIEventArg = null;
            CustomUI = null;
            gameObject = null;
            Entitas = null;
        }

        public string EntitasComponentName => "PartsUIAgent";

        /// <summary>
        /// Reads the helper GameObject, which Dispose sets to null, so this is usable only before
        /// Dispose.
        /// </summary>
        public int GetInstanceID() => gameObject.GetInstanceID();

        public void SetEntitas(GameObject target)
        {
            // Only the first call takes effect; later targets are ignored and the helper stays
            // parented under the first one.
            if (Entitas == null)
            {
                Entitas = target;
                gameObject.transform.SetParent(target.transform);
            }
        }

        public void SetUIName(string UINameValue)
        {
            UIName = UINameValue;
        }

        public void Release()
        {
            FinessECS.RemoveComponent(this, true, true);
        }
    }
}
