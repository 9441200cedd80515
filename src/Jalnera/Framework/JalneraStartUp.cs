/*
 * Unity entry component that, in Awake and only while m_IsStartUp is set, starts the core with the
 * serialized application and passes GameInited as its callback, which subclasses can override.
 * Application pause and focus changes are forwarded as notices.
 */
using UnityEngine;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Framework
{
    public class JalneraStartUp : MonoBehaviour
    {
        [SerializeField]
        private Components.Cores.BaseApplication m_Application;
        [SerializeField]
        private bool m_IsStartUp = true;
        protected virtual void Awake()
        {
            if(m_IsStartUp)
            {
                Core.StartupInComponent(m_Application,new System.Action[]{GameInited});
            }

        }

        protected virtual void GameInited()
        {

        }

        protected virtual void OnApplicationPause(bool pause)
        {
            // Borrows a pooled bool notice, sends the pause state under FNOTICE_APPLICATION_PAUSE,
            // then returns the notice to the pool; the focus handler below follows the same
            // pattern.
            CommonValueNotice<bool> notice = Pooling<CommonValueNotice<bool>>.From(null);
            ((IValueHolder<bool>)notice).SetValueAndSend(CoreConsts.FNOTICE_APPLICATION_PAUSE, pause, false);
            Pooling<CommonValueNotice<bool>>.To(notice, null);
        }
        protected virtual void OnApplicationFocus(bool focus)
        {
            CommonValueNotice<bool> notice = Pooling<CommonValueNotice<bool>>.From(null);
            ((IValueHolder<bool>)notice).SetValueAndSend(CoreConsts.FNOTICE_APPLICATION_FOCUS, focus, false);
            Pooling<CommonValueNotice<bool>>.To(notice, null);
        }

 
    }
}
