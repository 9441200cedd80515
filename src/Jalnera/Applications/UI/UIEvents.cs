/*
 * Declares serializable UnityEvent types for effect start and completion, plus PartsUI<T>, the
 * base wrapper for a UI component. A wrapper creates an inactive helper GameObject under its
 * target and registers itself with FinessECS under "UISystem". Release unregisters it once, and
 * Dispose runs the Purge hook before destroying the helper. Subclasses extend Purge to clear their
 * own state.
 */
using DG.Tweening;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    #region 客户特殊定制类

    #region Effect UnityEvents
    [Serializable]
    public class EffectStartEvent : UnityEvent<IPartsEffect> { }

    [Serializable]
    public class EffectCompleteEvent : UnityEvent<IPartsEffect> { }

    [Serializable]
    public class EffectComponetStartEvent : UnityEvent { }

    [Serializable]
    public class EffectComponetCompleteEvent : UnityEvent { }
    #endregion


    public class PartsUI<T> : IUI, IEventUI, IEntitasComponentRelease where T : Component
    {
        public GameObject gameObject { get; private set; }

        public T Target { get; private set; }

        public bool Vaild { get; set; }

        public bool IsReleased { get; private set; }

        public string SearchName { get; private set; }

        public DecoratedUIEvents UIEvents { get; private set; }

        public PartsUI(T ui, string gameObjectName)
        {
            UIEvents = new DecoratedUIEvents();
            Target = ui;
            // With a null target nothing is registered and Dispose runs at once; because Purge is
            // virtual, a derived override runs here before the derived constructor body.
            if (Target != null)
            {
                gameObject = new GameObject() { name = gameObjectName };
                // The given name is assigned first and replaced by the target's name when
                // IsNullOrEmpty reports it empty.
                if (gameObjectName.IsNullOrEmpty())
                    gameObject.name = Target.name;
                gameObject.SetActive(false);
                gameObject.transform.SetParent(Target.transform);
                gameObject.transform.localPosition = Vector3.zero;

                IsReleased = false;
                FinessECS.AddComponent(this, "UISystem");
            }
            else Dispose();
        }

        protected virtual void Purge()
        {
            Utils.Reclaim(UIEvents);
        }

        public void Dispose()
        {
            Purge();

            if (gameObject != null)
            {
                UnityEngine.Object.Destroy(gameObject);
                gameObject = null;
            }
            Target = null;
        }

        /// <summary>
        /// Always the target's GameObject, so SetEntitas has nothing to store; this requires a
        /// non-null Target.
        /// </summary>
        public GameObject Entitas => Target.gameObject;

        public virtual string EntitasComponentName => "PartsUI";

        public int GetInstanceID() => Target.GetInstanceID();

        public void SetEntitas(GameObject target)
        {

        }

        public void Release()
        {
            // Keeps repeated calls, such as auto-release followed by Purge, from removing the
            // component twice.
            if (IsReleased)
                return;

            IsReleased = true;
            FinessECS.RemoveComponent(this, true);
        }

        /// <summary>
        /// Returns this so calls can be chained.
        /// </summary>
        public IUI SetSearchName(string value)
        {
            SearchName = value;
            return this;
        }
    }
    #endregion

}
