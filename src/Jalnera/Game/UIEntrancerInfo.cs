/*
 * Wires a button to open UI or request client data. Init must be called first: only then, and only
 * when a button is assigned, is the ViewLoader built from UIDefs and the click handler attached.
 * On click, data-commit mode sends a pooled client-data notice and hands it to entrancerCommit
 * listeners; otherwise the ViewLoader commits the definitions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework;

namespace Jalnera.Game
{
    /// <summary>
    /// UI入口
    /// </summary>
    [Serializable]
    public class UIEntrancerInfo : MonoBehaviour
    {
        [SerializeField]
        public ViewLoaderCompleteEvent viewLoaderComplete = new ViewLoaderCompleteEvent();
        [SerializeField]
        public UIEntrancerCommitEvent entrancerCommit = new UIEntrancerCommitEvent();

        public UIDef[] UIDefs;

        [SerializeField]
        Button m_Button;
        //更新对象
        public AssetUpdater updater;
        ViewLoader mViewLoader;
        public bool isDataCommitMode;
        public string entrancerDataName;
        
        public void Init()
        {
            if (m_Button != null)
            {
                mViewLoader = new ViewLoader
                {
                    onViewOpen = viewLoaderComplete,
                    Updater = updater,
                    UIDefiners = UIDefs
                };

                m_Button.onClick.AddListener(OnEntranceUI);
            }
        }

        private void OnDestroy()
        {
            Utils.Reclaim(mViewLoader);
            viewLoaderComplete.RemoveAllListeners();
            viewLoaderComplete = null;
            entrancerCommit.RemoveAllListeners();
            entrancerCommit = null;
            if (m_Button != null)
            {
                m_Button.onClick.RemoveAllListeners();
                m_Button = null;
            }
            mViewLoader = null;
            updater = null;
        }

        void OnEntranceUI()
        {
            if (isDataCommitMode)
            {
                var notice = Pooling<CommonValueNotice<string, ClientDatas>>.From(null);
                notice.SetValue(entrancerDataName);
                notice.Send(Consts.NOTICE_GET_CLIENT_DATA, true);
                // Listeners run synchronously here; the notice goes back to the pool right after,
                // so they must not keep it.
                entrancerCommit.Invoke(notice);
                Pooling<CommonValueNotice<string, ClientDatas>>.To(notice, null);
                return;
            }

            // With no definitions there is nothing to load.
            if (UIDefs.Length == 0)
                return;
            
            mViewLoader.Commit();
        }
    }
}
