/*
 * Sets up a song's role prefabs and starts their instrument animations once every role has
 * reported its controller. InitChildrenSongRolePrefab runs once per role: it counts the role,
 * stores a ChildrenSongRoleItem keyed by skeleton id, and instantiates the prefab under the given
 * parent. Each prefab then sends NOTICE_ADD_ROLE_CONTROLLER, and OnAddRoleController binds and
 * configures that controller and records its original transform. When the reported count equals
 * the created count, all controllers start and are emitted as a list. The restore notice puts them
 * back under the recorded parent with their recorded scale and position.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;

namespace Jalnera.Game
{
    public class ChildrenSongPlayer : IDispose
    {
        private int mSelectType;
        private int mSongItemID;
        private Transform skeletonsParent;
        private JSONObject mCurrentSongConfSource;        
        private List<Vector3> mOldSkeletonScale;
        private List<Vector3> mOldSkeletonPosition;
        private List<RoleInstrumentController> mSkeletons;
        private KeyValueList<int, ChildrenSongRoleItem> mPlayerRolesMap;
        private int mCurrentRoleNum;
        private int mRoleMaxNum;

        public int CurrentSongRoleCount => mPlayerRolesMap.Size;

        public int OperationPersonMax
        {
            get;
            set;
        }

        public ChildrenSongPlayer()
        {
            IOCManager.AddNotices(RestoreSkeletonMessage);
            mPlayerRolesMap = new KeyValueList<int, ChildrenSongRoleItem>();
            mSkeletons = new List<RoleInstrumentController>();
            mOldSkeletonPosition = new List<Vector3>();
            mOldSkeletonScale = new List<Vector3>();
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_ADD_ROLE_CONTROLLER, OnAddRoleController);
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_CHILDREN_SONG_PLAY_COMPLETE, OnPlayeComplete);
        }

        public void Dispose()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_ADD_ROLE_CONTROLLER, OnAddRoleController);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CHILDREN_SONG_PLAY_COMPLETE, OnPlayeComplete);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_RESTRORE_ROLE_POSITION, RestoreSkeletonMessage);
        }

        /// <summary>
        /// Hands the role map to Utils.Reclaim when the song finishes playing.
        /// </summary>
        private void OnPlayeComplete(ref INotice param)
        {
            Utils.Reclaim(ref mPlayerRolesMap, false, true);
        }

        /// <summary>
        /// The map lookup needs the notice's RoleID, which is the controller's skeletonId, to equal
        /// the roleInfo.skeleton_id used as the key in InitChildrenSongRolePrefab.
        /// </summary>
        private void OnAddRoleController(ref INotice param)
        {
            RoleControllerRefNotice roleControllerRefNotice = param as RoleControllerRefNotice;
            ChildrenSongRoleItem value = mPlayerRolesMap.GetValue(roleControllerRefNotice.RoleID, false);
            value.controller = roleControllerRefNotice.controller;
            value.InitRoleController(mSelectType, mSongItemID, ref mCurrentSongConfSource);
            AddSkeletonInfo(value.controller);
            mCurrentRoleNum++;            
            StartAdmireShotAnimation();
        }

        /// <summary>
        /// Adds the controller to mSkeletons once and appends its localScale and localPosition,
        /// which RestoreSkeletonMessage reads by the same index; the parent is captured from the
        /// first controller only.
        /// </summary>
        private void AddSkeletonInfo(RoleInstrumentController controller)
        {
            if (!mSkeletons.Contains(controller))
            {
                mSkeletons.Add(controller);
            }
            mOldSkeletonScale.Add(controller.transform.localScale);
            mOldSkeletonPosition.Add(controller.transform.localPosition);
            if (skeletonsParent == null)
            {
                skeletonsParent = controller.transform.parent;
            }
        }

        /// <summary>
        /// Nothing starts until mCurrentRoleNum reaches mRoleMaxNum; with 3 prefabs created, the
        /// third reported controller triggers StartPlay on all three.
        /// </summary>
        public void StartAdmireShotAnimation()
        {
            if (mCurrentRoleNum == mRoleMaxNum)
            {
                for (int i = 0; i < mRoleMaxNum; i++)
                {
                    mSkeletons[i].StartPlay();
                }
                IOCManager.Emit("SetSkeletons", mSkeletons, "GetRoleInstrumentControllerNotice", "");
            }
        }

        [RegisterNotification(Consts.NOTICE_RESTRORE_ROLE_POSITION, false, 4, false)]
        private void RestoreSkeletonMessage(ref INotice notice)
        {
            for (int i = 0; i < mRoleMaxNum; i++)
            {
                Transform transform = mSkeletons[i].transform;
                transform.SetParent(skeletonsParent);
                transform.SetAsFirstSibling();
                transform.localScale = mOldSkeletonScale[i];
                transform.localPosition = mOldSkeletonPosition[i];
                transform.localEulerAngles = Vector3.zero;
            }
        }

        private void SetCurrentSongJSON(JSONObject source)
        {
            mCurrentSongConfSource = source;
        }

        /// <summary>
        /// mSongItemID, mSelectType and the skeleton JSON are overwritten on every call, so the
        /// last call's values are the ones used when controllers are configured.
        /// </summary>
        public void InitChildrenSongRolePrefab(Vector3 localPosition, ChildrenSongPlaySceneData sceneData, Transform viewParentTF, ref ChildrenSongRoleInfo roleInfo)
        {
            mRoleMaxNum++;
            mSongItemID = sceneData.SongStartID;
            mSelectType = sceneData.SelectedMode;
            SetCurrentSongJSON(sceneData.SkeletonParameter);
            ChildrenSongRoleItem item = CreateRoleItem(ref roleInfo);
            mPlayerRolesMap[item.RoleID] = item;
            string aUrl = Consts.GetUIABName(roleInfo.ab_name, true);
            Transform transform = Object.Instantiate(Singletons<AssetBundlesManager>.Instance.GetAsset<GameObject>(aUrl, roleInfo.asset_name)).transform;
            // Scale is saved before SetParent, which by default keeps world scale by changing
            // localScale, and reapplied afterwards so the prefab keeps its own local scale.
            Vector3 localScale = transform.localScale;
            transform.SetParent(viewParentTF);
            transform.SetAsFirstSibling();
            transform.localScale = localScale;
            transform.localPosition = localPosition;
        }

        private ChildrenSongRoleItem CreateRoleItem(ref ChildrenSongRoleInfo roleInfo)
        {
            return new ChildrenSongRoleItem { roleInfo = roleInfo };
        }
    }
}
