/*
 * Shows a pooled particle effect at the pointer's position on a canvas and returns each effect to
 * its pool once it stops. The constructor subscribes to the assets-loaded notice. Its handler
 * loads the effect prefab from a bundle and sets the pool size, so GameClientNonePSMax must be set
 * before that notice arrives. Played effects are tracked in a list that the owner's Update call
 * sweeps, and Dispose destroys whatever is still tracked and cleans the pool.
 */
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using Jalnera.Framework;

namespace Jalnera.Game
{
    public class GameClickNoneEffecter : IDispose
    {
        private AssetBundle assetBundle;
        private Transform mEffectParent;
        private GameObject mGameClickNone;
        private ParticleSystem mGameClickNonePS;
        private Camera mainCamera;
        /// <summary>
        /// Canvas whose RectTransform and world camera WorldToUIPoint uses; it must be assigned
        /// before an effect is placed.
        /// </summary>
        public Canvas curCanvasScaler;
        public float InputEventDeepZ { get; set; }
        public int GameClientNonePSMax { get; set; }

        public GameClickNoneEffecter(Transform effectParent)
        {
            this.mEffectParent = effectParent;
            Singletons<NoticeManager>.Instance.Register(CoreConsts.FNOTICE_ASSETS_LOADED, OnAssetsLoaded);
        }
        private List<ParticleSystem> mGameClickNonePSList = new List<ParticleSystem>();
        /// <summary>
        /// Scratch list that Update fills with stopped effects, so they are removed from the main
        /// list after the scan rather than during it.
        /// </summary>
        private List<ParticleSystem> mGameClickNonePSListDel = new List<ParticleSystem>();

        public void Dispose()
        {
            var mclicNumber = mGameClickNonePSList.Count;
            for (int i = 0; i < mclicNumber; i++)
            {
                if (mGameClickNonePSList[i] != null)
                {
                    // Both lists are walked and each non-null entry's GameObject is disposed
                    // before the lists themselves are reclaimed and the pool is cleaned.
                    mGameClickNonePSList[i].gameObject.Dispose(true);
                }
            }

            var mclicDelNumber = mGameClickNonePSListDel.Count;
            for (int i = 0; i < mclicDelNumber; i++)
            {
                if (mGameClickNonePSListDel[i] != null)
                {
                    mGameClickNonePSListDel[i].gameObject.Dispose(true);
                }
            }
            Utils.Reclaim(ref mGameClickNonePSList, false, false);
            Utils.Reclaim(ref mGameClickNonePSListDel, false, false);
            Singletons<GameObjectPoolManager>.Instance.CleanPool(Consts.POOL_ASSET_CLICK_NONE_PS);
            this.mEffectParent = null;
            mGameClickNonePS = null;
            this.assetBundle = null;
        }

        private void OnAssetsLoaded(ref INotice param)
        {
            // Unregistering first makes this a one-shot handler, however often the notice is sent
            // later.
            Singletons<NoticeManager>.Instance.Unregister(CoreConsts.FNOTICE_ASSETS_LOADED, OnAssetsLoaded);
            var str = "main/main_prefabs.ab";
            AssetBundlesManager mABManager = Singletons<AssetBundlesManager>.Instance;
            assetBundle = mABManager.GetAB(ref str);
            // The prefab is loaded only once; if it already exists, the pool maximum is left as it
            // was.
            if (mGameClickNone == null)
            {
                mGameClickNone = assetBundle.LoadAsset<GameObject>("m_0_click_non");
                this.mEffectParent.gameObject.GetProperty(ref mGameClickNonePS, mGameClickNone.GetComponent<ParticleSystem>());
                Singletons<GameObjectPoolManager>.Instance.SetPoolMax(Consts.POOL_ASSET_CLICK_NONE_PS, GameClientNonePSMax, true);
            }
        }

        private void OnClickNone(Vector3 arg0)
        {
            if (mGameClickNonePS != null)
            {
                var targe = Singletons<GameObjectPoolManager>.Instance.FromComponentPool(Consts.POOL_ASSET_CLICK_NONE_PS, ref mGameClickNonePS);
                targe.gameObject.SetActive(true);
                targe.Play();
                if (mEffectParent != null)
                {
                    if (mainCamera == null)
                    {
                        mainCamera = Camera.main;
                    }
                    targe.transform.SetParent(mEffectParent);
                    targe.transform.localScale = Vector3.one;
                    // The scale is reset to one, and the local position comes from WorldToUIPoint,
                    // which is expressed in the canvas rectangle's space.
                    targe.transform.localPosition = WorldToUIPoint();
                }
                mGameClickNonePSList.Add(targe);
            }
        }
        /// <summary>
        /// 将世界坐标转换为UGUI画布的坐标
        /// </summary>
        /// <returns></returns>
        public Vector2 WorldToUIPoint()
        {
            Vector2 position;
            // Converts Input.mousePosition, which is in screen pixels, into the local space of the
            // canvas RectTransform using the canvas's world camera, and returns the out value as
            // is.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(curCanvasScaler.transform as RectTransform,
                    Input.mousePosition, (curCanvasScaler.worldCamera), out position);
            return position;
        }

        public void Update()
        {
            var mclicNumber = mGameClickNonePSList.Count;
            for (int i = 0; i < mclicNumber; i++)
            {
                // An effect counts as finished once its ParticleSystem reports isStopped.
                if (mGameClickNonePSList[i].isStopped)
                {
                    mGameClickNonePSListDel.Add(mGameClickNonePSList[i]);
                }
            }
            var mclicDelNumber = mGameClickNonePSListDel.Count;
            for (int i = 0; i < mclicDelNumber; i++)
            {
                mGameClickNonePSList.Remove(mGameClickNonePSListDel[i]);
                // Each stopped effect leaves the tracked list and goes back to the pool; the
                // scratch list is then cleared for the next call.
                Singletons<GameObjectPoolManager>.Instance.ToPool(Consts.POOL_ASSET_CLICK_NONE_PS, mGameClickNonePSListDel[i]);
            }
            mGameClickNonePSListDel.Clear();
        }
    }
}
