/*
 * Index from ContainerIDs to the containers that added them. IDs are grouped by resolveID, and
 * within a group an alias may appear only once. mCacher maps each stored ContainerID object to its
 * container. Remove and Get match a probe ID by resolveID and alias rather than by reference, and
 * both always return the probe to the ContainerID pool, so callers must not reuse it.
 */
using System.Collections.Generic;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.AppointerIOC.IOC
{
    public class ContainerRef
    {
        /// <summary>
        /// Get and Remove index this with the matching instance found in mIDs, not with the probe
        /// they receive.
        /// </summary>
        KeyValueList<ContainerID, IContainerIOC> mCacher;
        KeyValueList<int, List<ContainerID>> mIDs;
        public ContainerRef()
        {
            mIDs = new KeyValueList<int, List<ContainerID>>();
            mCacher = new KeyValueList<ContainerID, IContainerIOC>();
        }

        /// <summary>
        /// Collects every stored ID and pools them only after all group lists are emptied, then
        /// clears mIDs.
        /// </summary>
        public void Clear( bool isTrimExcess)
        {
            mCacher.Clear(isTrimExcess);
            List<ContainerID> list;
            List<ContainerID> reclaimeList = new List<ContainerID>();
            List<int> keyList = mIDs.Keys;
            int length = keyList.Count;
            for (int i = 0;i < length; i++)
            {
                list = mIDs[keyList[i]];
                int count = list.Count;
                for(int j = 0; j < count; j++)
                {
                    reclaimeList.Add(list[j]);
                }
                list.Clear();
            }
            length = reclaimeList.Count;
            for(int i = 0; i < length; i++)
            {
                Pooling<ContainerID>.To(reclaimeList[i]);
            }
            mIDs.Clear(isTrimExcess);
        }

        /// <summary>
        /// Returns false without storing when the group already has that alias or this ID object is
        /// already cached; a rejected ID is not pooled here. For example, after Add(5,"a"), a new
        /// ID (5,"a") is rejected and (5,"b") joins the same group.
        /// </summary>
        public bool Add(ContainerID id, IContainerIOC container)
        {
            bool addSuccess = false;
            string alias = id.alias;
            List<ContainerID> list;
            if (!mIDs.IsContainsKey(id.resolveID))
            {
                list = new List<ContainerID>();
                mIDs[id.resolveID] = list;
            }
            else
            {
                list = mIDs[id.resolveID];
            }
            if (list.Find((ContainerID key) => { return key.alias == alias; }) == null && !mCacher.IsContainsKey(id))
            {
                list.Add(id);
                mCacher[id] = container;
                addSuccess = true;
            }
            return addSuccess;
        }

        public bool Remove(ContainerID id)
        {
            bool removed = false;
            int key = id.resolveID;
            if (mIDs.IsContainsKey(key))
            {
                string alias = id.alias;
                List<ContainerID> list = mIDs[key];
                ContainerID idTarget;
                int count = list.Count;
                // The loop stops at the first alias match, so the count captured before the list
                // shrinks is never read again.
                for (int i = 0; i < count; i++)
                {
                    idTarget = list[i];
                    if (idTarget.alias == alias)
                    {
                        removed = true;
                        list.Remove(idTarget);
                        mCacher.Remove(idTarget);
                        Pooling<ContainerID>.To(idTarget);
                        break;
                    }
                }
               
                // Remove drops a group once its list is empty.
                if (list.Count == 0)
                {
                    mIDs.Remove(key);
                }
            }
            Pooling<ContainerID>.To(id);
            return removed;
        }

        /// <summary>
        /// Returns null when no stored ID has both the probe's resolveID and its alias.
        /// </summary>
        public IContainerIOC Get(ContainerID id)
        {
            IContainerIOC container = null;
            string alias = id.alias;
            int key = id.resolveID;
            if (mIDs.IsContainsKey(key))
            {
                List<ContainerID> list = mIDs[key];
                ContainerID idTarget;
                int count = list.Count;
                for (int i = 0; i < count; i++)
                {
                    idTarget = list[i];
                    if (idTarget.alias == alias)
                    {
                        container = mCacher[idTarget];
                        break;
                    }
                }
            }
            Pooling<ContainerID>.To(id);
            return container;
        }
    }
}
