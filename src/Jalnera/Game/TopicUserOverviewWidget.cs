/*
 * Sets up a view-process collection and each entrance info in Init, and reclaims them in Purge. It
 * also swaps a header image between the profile's sprite and a remembered default.
 */
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class TopicUserOverviewWidget : UIWidget
    {
        #region U3D CLICK EVENTS
        [SerializeField]
        private GameViewProcessCollection m_ViewProcessCollection;

        [SerializeField]
        private UIEntrancerInfo[] m_UIEntrances;
        #endregion

        private Sprite mDefaultHeader;

        protected override void Init()
        {
           base.Init();

            m_ViewProcessCollection.InitViewProcess();
            var count = m_UIEntrances.Length;

            // Every entrance is initialized in array order. A null element would stop the loop.
            for (int i = 0; i < count; i++)
            {
                m_UIEntrances[i].Init();
            }
        }

        protected override void Purge()
        {
            base.Purge();
            m_ViewProcessCollection.Reclaim();
            Utils.Reclaim(ref m_UIEntrances, true, true);
            m_ViewProcessCollection = null;
        }

        #region U3D CLICK EVENTS

        /// <summary>
        /// "headerSet" stores the current sprite as the default on every call, then shows the
        /// profile's Header. An empty value restores the stored default if there is one. Any other
        /// non-empty value changes nothing.
        /// </summary>
        public void UpdateHeader(string value,Image header)
        {
            if(!value.IsNullOrEmpty())
            {
                if(value == "headerSet")
                {
                    var profile = ApplicationExtensions.GetDataProxy<ProfileProxy>();
                    mDefaultHeader = header.sprite;
                    header.sprite = profile.Header;
                }
            }
            else
            {
                if(mDefaultHeader != null)
                {
                    header.sprite = mDefaultHeader;
                }
            }
        }

        public void HideTopicViews()
        {
        }
        #endregion
    }
}
