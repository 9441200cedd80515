/*
 * A keyed lookup over a list of info items, built by Init and then queried by key or by position.
 * Init must run before the other members; only DataSource tolerates a missing map, and returns
 * null.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Applications.Data
{
    /// <summary> 所有AB包绑定信息 </summary>
    [Serializable]
    public class InfosMapper<KeyT, InfoItemT> : IInfoMapper where InfoItemT : IInfoMapItem<KeyT>
    {
        private KeyValueList<KeyT, InfoItemT> mInfoMap;

        public void Dispose()
        {
            Utils.Reclaim(ref mInfoMap, true);
        }

        public void Init(List<InfoItemT> infos)
        {
            if (mInfoMap == null)
                mInfoMap = new KeyValueList<KeyT, InfoItemT>();
            else
                mInfoMap.Clear(false);

            KeyT mapKey;
            InfoItemT infoItem;
            // A null list leaves the map empty. Each item's index is set to its list position and
            // it is stored under its own name, so a later item with a duplicate name replaces the
            // earlier one while keeping its own, later index.
            int n = infos?.Count ?? 0;
            for (int i = 0; i < n; i++)
            {
                infoItem = infos[i];
                infoItem.SetInfoIndex(i);
                mapKey = infoItem.GetInfoName();
                mInfoMap[mapKey] = infoItem;
            }
        }

        public void AddInfo(KeyT key, InfoItemT value)
        {
            // Unlike Init, this stores the item under the given key without assigning an index.
            mInfoMap[key] = value;
        }

        public InfoItemT GetInfo(KeyT key)
        {
            return mInfoMap[key];
        }

        public bool HasInfo(KeyT key)
        {
            return mInfoMap.IsContainsKey(key);
        }

        public InfoItemT GetInfoByIndex(int index)
        {
            if (mInfoMap.Size <= index)
                return default(InfoItemT);

            return mInfoMap.Values[index];
        }

        public int InfoOrder(KeyT key)
        {
            if (!mInfoMap.IsContainsKey(key))
                return -1;

            return mInfoMap[key].GetInfoIndex();
        }
        public KeyValueList<KeyT, InfoItemT> GetInfoSource()
        { 
            return mInfoMap;
        }

        public List<InfoItemT> DataSource { get { return mInfoMap?.Values; } }
        public int InfoSize { get { return mInfoMap.Size; } }
        public List<KeyT> InfoKeys { get { return mInfoMap.Keys; } }
    }
}
