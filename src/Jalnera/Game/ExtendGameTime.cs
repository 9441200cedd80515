/*
 * Page for choosing how many extra minutes of play to grant. On open it loads the allowed values
 * as strings from the modules data proxy, fills the dropdown and preselects the first value.
 * Committing closes the page, stores the minutes as residue time and sends a client lock notice
 * with the same time in seconds.
 */
using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class ExtendGameTime : UIPage
    {
        [SerializeField]
        private Sprite[] m_ItemBackground = null;
        [SerializeField]
        private Dropdown m_TimeSelect = null;
        [SerializeField]
        private Button m_SetGameTIme = null;

        /// <summary>
        /// Minutes as strings. It is null until the proxy fills it, and every entry must parse as
        /// an integer.
        /// </summary>
        private List<string> m_ExtendTime = null;
        private int m_setTime;
        /// <summary>
        /// Minutes converted to seconds; for example, 15 gives 900.
        /// </summary>
        public int SetTime
        {
            get
            {
                return m_setTime * 60;
            }
        }
        protected override void Init()
        {
            base.Init();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // Old values are cleared before the proxy fills the list again.
            if (m_ExtendTime != null)
            {
                m_ExtendTime.Clear();
            }
            // Removing before adding keeps exactly one commit listener across repeated opens.
            m_SetGameTIme.onClick.RemoveListener(OnConmitSetGameTime);
            m_SetGameTIme.onClick.AddListener(OnConmitSetGameTime);
            Singletons<DataManager>.Instance.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).GetExtendGameTime("1", ref m_ExtendTime);
            Reset();
            // The first entry, shown as the caption, is the one committed unless another is picked.
            if (m_ExtendTime != null)
            {
                m_setTime = int.Parse(m_ExtendTime[0]);
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            Reset();
        }

        protected override void Purge()
        {
            base.Purge();
            Reset();
        }
        
        /// <summary>
        /// Rebuilds the dropdown options from m_ExtendTime. A non-null list must hold at least one
        /// entry, because the caption reads index 0.
        /// </summary>
        private void Reset()
        {
            m_TimeSelect.ClearOptions();

            if(m_ExtendTime != null)
            {
                for (int i = 0; i < m_ExtendTime.Count; i++)
                {
                    var data = new Dropdown.OptionData();
                    data.text = m_ExtendTime[i];
                    m_TimeSelect.options.Add(data);
                }

                m_TimeSelect.captionText.text = m_ExtendTime[0];
            }

            // Each run adds one more value-changed listener. Every one of them writes the picked
            // entry's minutes into m_setTime.
            m_TimeSelect.onValueChanged.AddListener((index) => {
                if (m_ExtendTime != null)
                {
                    m_setTime = int.Parse(m_ExtendTime[index]);
                }
            });
        }

        /// <summary>
        /// m_setTime is set to the first entry when the page opens, and again when the dropdown
        /// value changes. ResidueTime gets minutes, while the lock notice gets seconds
        /// through SetTime.
        /// </summary>
        private void OnConmitSetGameTime()
        {
            this.OnClose();

            Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE).ResidueTime = m_setTime;
            // The notice is borrowed from the pool for this call only and returned straight after.
            var notice = Framework.ObjectPool.Pooling<ClientLockDownTimeNotice>.From();
            notice.SetTimeForClientLock(SetTime);
            Framework.ObjectPool.Pooling<ClientLockDownTimeNotice>.To(notice);
        }

        public override UIMaskMode MaskLucenyType
        {
            get
            {
                return UIMaskMode.ImPenetrable;
            }
        }
    }
}
