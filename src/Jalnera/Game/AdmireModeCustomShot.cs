/*
 * Loads a child-shot prefab from an asset bundle once on wake; Init then clones it once per shot
 * under this object and sets each clone up from the shot data lists. When roles are shown, each
 * clone also gets a skeleton game object matched by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    public class AdmireModeCustomShot : MonoBehaviour
    {
        GameObject childAdmireShotPlay;
        Jalnera.Framework.Managers.AssetBundlesManager mAssetBundlesManager;
        void Awake()
        {
            mAssetBundlesManager = Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Managers.AssetBundlesManager>.Instance;
            childAdmireShotPlay = mAssetBundlesManager.GetAsset<GameObject>("en_game_ui/ui_children_song.ab", "childShot");
        }
        public void Purge()
        {
            mAssetBundlesManager = null;
            childAdmireShotPlay = null;
        }
        /// <summary>
        /// Reads every list at indexes 0 to num-1, so each list needs at least num entries. When
        /// isShowRole is false the skeleton id list is not read. A num of zero or less creates
        /// nothing.
        /// </summary>
        public void Init(int num, CustomShotData customShotData)
        {
            for (int i = 0; i < num; i++)
            {
                var _item = Instantiate(childAdmireShotPlay, transform).GetComponent<AdmireModeCustomShotAnimation>();
                _item.skeleton = customShotData.isShowRole ? GetSkeleton(customShotData.shotSkelrtonIdList[i],customShotData.Skeletons) : null;
                // Only the last clone gets true: with num = 3, only i = 2 passes 3 == i + 1.
                if (num == i + 1)
                {
                    _item.Init(customShotData.shotIdList[i], customShotData.shotWaitTimeList[i], true);
                }
                else
                {
                    _item.Init(customShotData.shotIdList[i], customShotData.shotWaitTimeList[i]);
                }
            }
        }
        /// <summary>
        /// Returns null for a null or empty id or when no controller matches, and otherwise the
        /// first controller whose skeletonId equals the parsed id. A non-numeric id makes
        /// Int32.Parse throw FormatException.
        /// </summary>
        GameObject GetSkeleton(string index,List<RoleInstrumentController> skeletons)
        {
            if (!String.IsNullOrEmpty(index))
            {
                var counts = skeletons.Count;
                for (int i = 0; i < counts; i++)
                {
                    if (skeletons[i].skeletonId == Int32.Parse(index))
                    {
                        return skeletons[i].gameObject;
                    }
                }
                return null;
            }
            return null;
        }
    }
}
