/*
 * Components for view transitions. ViewEffectComponent listens, for each owner game object, on a
 * notice keyed by that object's instance ID. When a notice carrying a Component arrives, it
 * removes the listener under that component's object ID and passes the ID to OnGetOwnerID for
 * subclasses. ViewUnitComponent holds an enter effect and an exit effect, and ViewProcessComponent
 * plays them through its unit on EnterView and ExitView. Each Dispose destroys only its own
 * component, not the game object.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Applications.View
{
    public abstract class ViewEffectComponent : MonoBehaviour, IViewEffect, IDispose
    {
        [SerializeField]
        private GameObject[] m_Owner;

        /// <summary>
        /// The instance IDs the listeners were added under, kept so OnDestroy removes exactly
        /// those.
        /// </summary>
        private int[] mNotices;

        public abstract Component EffectComponent();

        private void Awake()
        {
            if (m_Owner == null)
            {
                return;
            }

            int i = m_Owner.Length;
            mNotices = new int[i];
            for (int j = 0; j < i; ++j)
            {
                // The owner's instance ID serves as the notice key; AddNotice is called on the int
                // itself.
                int instanceID = m_Owner[j].GetInstanceID();
                mNotices[j] = instanceID;
                instanceID.AddNotice(OnGetOwnerFields);
            }
        }

        private void OnDestroy()
        {
            for (int i = mNotices.Length, j = 0; j < i; ++j)
            {
                mNotices[j].RemoveNotice(OnGetOwnerFields);
            }
            Utils.Reclaim(ref m_Owner);
            Utils.Reclaim(ref mNotices);
        }

        public void Dispose()
        {
            DestroyImmediate(this);
        }

        void OnGetOwnerFields(ref INotice param)
        {
            // The ID is taken from the notice's component rather than from the owner list, so the
            // listener removed is the one under that object's ID.
            int instanceID = (param as Framework.Cores.Notices.CommonValueNotice<Component>).GetValue().gameObject.GetInstanceID();
            instanceID.RemoveNotice(OnGetOwnerFields);
            OnGetOwnerID(instanceID);
        }

        protected virtual void OnGetOwnerID(int gameObjectID) { }

        public virtual void PlayViewEffect() { }
    }



    public class ViewProcessComponent : MonoBehaviour, IViewProcess
    {
        [SerializeField]
        private ViewUnitComponent m_ViewUnit;

        public void Dispose()
        {
            DestroyImmediate(this);
        }

        public void EnterView()
        {
            if (m_ViewUnit != null && m_ViewUnit.EnterEffect != null)
            {
                m_ViewUnit.EnterEffect.PlayViewEffect();
            }
        }

        public void ExitView()
        {
            if (m_ViewUnit != null && m_ViewUnit.ExitEffect != null)
            {
                m_ViewUnit.ExitEffect.PlayViewEffect();
            }
        }

        public T GetViewUnitComp<T>() where T : ViewUnitComponent
        {
            // Returns null when the unit is missing or is not of type T.
            return m_ViewUnit as T;
        }
    }


    public class ViewUnitComponent : MonoBehaviour, IViewProcessUnit
    {
        [SerializeField]
        private ViewEffectComponent m_EnterEffect;
        [SerializeField]
        private ViewEffectComponent m_ExitEffect;

        public void Dispose()
        {
            DestroyImmediate(this);
        }

        public IViewEffect EnterEffect
        {
            get
            {
                return m_EnterEffect;
            }
            set
            {
                // Values that are not a ViewEffectComponent, including null, are ignored, and the
                // current effect stays in place.
                if (value is ViewEffectComponent)
                {
                    m_EnterEffect = value as ViewEffectComponent;
                }
            }
        }

        public IViewEffect ExitEffect
        {
            get
            {
                return m_ExitEffect;
            }
            set
            {
                // The same rule as EnterEffect: only a ViewEffectComponent replaces the stored
                // effect.
                if (value is ViewEffectComponent)
                {
                    m_ExitEffect = value as ViewEffectComponent;
                }
            }
        }
    }
}
