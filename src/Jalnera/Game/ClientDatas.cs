/*
 * Loads one section of the "ClientDatas" client config into string value items and announces the
 * set to a data controller through a pooled notice. Start rebuilds the list from the section named
 * by m_NodeName, indexes it by key in DataMapper and then marks itself as added. OnDestroy marks
 * removal and reclaims the list. Both announcements go through AddOrRemoveInCache, which sets
 * IsAddToDataController before notifying.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Applications.Data;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    [System.Serializable]
    public class ClientDatas : MonoBehaviour
    {
        /// <summary>
        /// 配置表中对应的域
        /// </summary>
        [SerializeField]
        private string m_NodeName;
        public string NodeName
        {
            get { return m_NodeName; }
        }
        /// <summary>
        /// Write-only: the flag is stored first, so the component carried by the notice already
        /// reports the new state.
        /// </summary>
        public bool AddOrRemoveInCache
        {
            set
            {
                IsAddToDataController = value;
                AddOrRemoveClientDatasInCache();
            }
        }
        public bool IsAddToDataController { get; private set; }
        [SerializeField]
        private List<ClientDataItem> m_ClientDatas;
        public InfosMapper<string, ClientDataItem> DataMapper { get; private set; } = new InfosMapper<string, ClientDataItem>();

        private void Start()
        {
            JSONObject datas = AssetBundlesManager.Instance.GetClientConfig("ClientDatas");

            datas = datas[m_NodeName];

            // Entries set in the inspector are discarded, and the list ends up with exactly one
            // item per config key.
            m_ClientDatas.Clear();
            foreach (var key in datas.keys)
            {
                ClientDataItem item = new ClientDataItem();
                item.SetInfoKey(key);
                item.dataValue = datas[key].str;
                // Copies the raw string into the item's ValueObject, so bound observers see the
                // config value.
                item.Update(item.dataValue);
                m_ClientDatas.Add(item);
            }

            DataMapper.Init(m_ClientDatas);

            AddOrRemoveInCache = true;
        }


        private void OnDestroy()
        {
            AddOrRemoveInCache = false;
            Utils.Reclaim(ref m_ClientDatas);
        }

        /// <summary>
        /// 通知数据控制器添加或移除这组客户端数据
        /// </summary>
        private void AddOrRemoveClientDatasInCache()
        {
            // The notice is borrowed from a pool and handed back right after sending.
            CommonValueNotice<ClientDatas> notice = Pooling<CommonValueNotice<ClientDatas>>.From();
            notice.SetValue(this);
            notice.Send(Consts.NOTICE_ADD_OR_RM_CLIENT_DATA, true);
            Pooling<CommonValueNotice<ClientDatas>>.To(notice);
        }


    }
    [System.Serializable]
    public class ClientDataItem : InfoBinder
    {
        public string dataValue;
        public ValueObject ValueTranstor { get; private set; } = new ValueObject(string.Empty);
        public void Update(string value)
        {
            ValueTranstor.Value = value;
        }
    }

}
