/*
 * Drives one island on an elliptical carousel. Awake reads tuning values from the "MoveDirector"
 * client config. SetPosition places the island on an ellipse by angle, and the setters push alpha,
 * sorting order and render queue to its Spine renderers. Unlocking and the two dialogs run as
 * chains of Spine animations: each step subscribes a handler to an AnimationState Complete event,
 * and that handler unsubscribes itself, starts the next animation or runs a stored callback.
 * IslandName and IslandIndex come from the skeleton asset name, so IslandSpData must be set before
 * they are read.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using Jalnera.Framework.Managers;
using System;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game{
    public class IslandItem:MonoBehaviour{
        [SerializeField]private MeshRenderer m_SpRender;
        [SerializeField]private MeshRenderer m_DgRender;
        [SerializeField]private MeshRenderer m_Locker;
        [SerializeField]private SkeletonAnimation m_SpAnimation;
        [SerializeField]private SkeletonAnimation m_Dialog;//sp中嵌套的对话框
        [SerializeField]private SkeletonAnimation m_ShowDialog;//弹出展示用对话框
        [SerializeField]private SkeletonAnimation m_SpLocker;
        [SerializeField]private BoxCollider m_IslandCollider;
        [SerializeField]private GameObject m_ObjLoker;
        [SerializeField]private SpriteRenderer m_ShowAlpha;
        /// <summary>
        /// Half axes of the ellipse used by SetPosition. Awake replaces these defaults with
        /// island_half_long and island_half_short.
        /// </summary>
        private float mHalfLongAxis = 10.0f;
        private float mHalfShortAxis = 4.0f;
        /// <summary>
        /// SetPosition writes only x and z here, so y keeps whatever the CurPosition setter last
        /// stored.
        /// </summary>
        private Vector3 mCurPos;
        private Vector3 mTmpLeft;
        private Vector3 mTmpRight;
        private Vector3 mOrigin;
        /// <summary>
        /// -1 means the index has not been parsed yet. IslandIndex caches the parsed value here.
        /// </summary>
        private int mIslandIndex = -1;
        private bool isInitName = false;
        private bool isUnlocked = false;
        private bool isLeft = false;
        private bool isRight = false;
        /// <summary>
        /// Set by OpenDialog and read again by Open_Complete and CloseDialog, so the idle and
        /// disappear animations come from the same set as the appear animation.
        /// </summary>
        private bool isReview = false;
        private float mCurAngle;
        private float mNextAngle;
        private float mDialogAppearScale;
        private float mDialogIdleScale;
        private float mDialogDisappearScale;
        private JSONObject mConfig;
        /// <summary>
        /// The callbacks below are held from the start of an animation until its Complete event,
        /// then cleared after they run.
        /// </summary>
        private Action mOpenedCallBack;
        private Action mClosedCallBack;
        private Action mIdleCallBack;
        private Action mLockerCallBack;
        /// <summary>
        /// Stays false while the show dialog's appear animation plays, so CloseShowDialog knows
        /// whether Open_Show_Complete is still subscribed.
        /// </summary>
        private bool mIsShowDialogOpenOver;
        private Action mShowCloseCB;
        /// <summary>
        /// Renames the object to "IslandItem". IslandName returns that name until skeleton data is
        /// assigned.
        /// </summary>
        private void Awake() {
            name = "IslandItem";
            mConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("MoveDirector");
            mHalfLongAxis = mConfig["island_half_long"].f;
            mHalfShortAxis = mConfig["island_half_short"].f;
            mDialogAppearScale = mConfig["dialog_appear_scale"].f;
            mDialogIdleScale = mConfig["dialog_idle_scale"].f;
            mDialogDisappearScale = mConfig["dialog_disappear_scale"].f;
        }
        public float CurAngle{
            get{return mCurAngle;}
            set{mCurAngle = value;}
        }
        public float NextAngle{
            get{return mNextAngle;}
            set{mNextAngle = value;}
        }
        public bool IsOnLeftPoint{
            get{return isLeft;}
            set{isLeft = value;}
        }
        public bool IsOnRightPoint{
            get{return isRight;}
            set{isRight = value;}
        }
        public Vector3 LeftPoint{
            get{return mTmpLeft;}
            set{mTmpLeft = value;}
        }
        public Vector3 RightPoint{
            get{return mTmpRight;}
            set{mTmpRight = value;}
        }
        public bool IsEnableCollider{
            get{return m_IslandCollider.enabled;}
            set{m_IslandCollider.enabled = value;}
        }
        public Vector3 CurPosition{
            get{return mCurPos;}
            set{mCurPos = value;}
        }
        public  Vector3 LocalSca{
            get{return transform.localScale;}
            set{transform.localScale = value;}
        }
		/// <summary>
		/// 0 gives the front alpha and 1 gives the back alpha, and Lerp clamps values outside that
		/// range. With front 1 and back 0.4, a value of 0.5 gives 0.7. The locker alpha changes
		/// only while the island is locked.
		/// </summary>
		public float IslandAlpha{
			set{
                m_SpAnimation.skeleton.A = Mathf.Lerp(mConfig["island_front_alpha"].f,mConfig["island_back_alpha"].f,value);
                if(!isUnlocked){
                    m_SpLocker.skeleton.A = Mathf.Lerp(mConfig["locker_front_alpha"].f,mConfig["locker_back_alpha"].f,value);
                }
            }
		}
        /// <summary>
        /// A null value is ignored. Initialize(true) rebuilds the skeleton so the new asset shows.
        /// isInitName is not reset, so IslandName keeps the name taken from the first asset.
        /// </summary>
        public SkeletonDataAsset IslandSpData{
            private get{return m_SpAnimation.skeletonDataAsset;}
            set{
                if(value!=null){
                    m_SpAnimation.skeletonDataAsset = value;
                    m_SpAnimation.Initialize(true);
                }
            }
        }
        public SkeletonDataAsset DialogSpineData{
            get{return m_Dialog.skeletonDataAsset;}
            set{
                if(value!=null){
                    m_Dialog.skeletonDataAsset = value;
                    m_Dialog.Initialize(true);
                }
            }
        }
        /// <summary>
        /// Reads an "x_y" string keyed by name and loads the config first if it is missing. For
        /// example, "1.5_-2" gives (1.5, -2, -0.02).
        /// </summary>
        private Vector3 ParseGrayIslandPos(string name){
            Vector3 pos = Vector3.zero;
            if(mConfig==null){mConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("MoveDirector");}
            string[] pos_str = mConfig["gray_island_pos"][name].str.Split('_');
            pos.x = float.Parse(pos_str[0]);
            pos.y = float.Parse(pos_str[1]);
            pos.z = -0.02f;
            return pos;
        }
        /// <summary>
        /// Setting false does not reactivate the locker object hidden by an earlier true.
        /// </summary>
        public bool IsUnlocked{
            get{return isUnlocked;}
            set{
                isUnlocked = value;
                if(isUnlocked){
                    m_ObjLoker.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Besides toggling the whole object, this activates the show dialog on first use with its
        /// skeleton fully transparent, so OpenShowDialog can later play on an active object.
        /// </summary>
        public bool VisableObject{
            set{
				gameObject.SetActive(value);
                if(!m_ShowDialog.gameObject.activeSelf){
                    m_ShowDialog.gameObject.SetActive(true);
                    m_ShowDialog.skeleton.A = 0.0f;
                }
            }
        }
        /// <summary>
        /// The getter reads only the island renderer, and the setter keeps the dialog renderer at
        /// the same order.
        /// </summary>
        public int OrderLayer{
            get{return m_SpRender.sortingOrder;}
            set{
                m_SpRender.sortingOrder = value;
                m_DgRender.sortingOrder = value;
            }
        }
        /// <summary>
        /// Locker materials get value + 50 so they draw after the island materials. Reading
        /// Renderer.materials gives this renderer its own material instances.
        /// </summary>
        public int IslandRenderQueue{
            set{
                for (int i = 0; i < m_Locker.materials.Length; i++)
                {
                    m_Locker.materials[i].renderQueue = value + 50;
                }
                for(int i = 0; i < m_SpRender.materials.Length; i++){
                    m_SpRender.materials[i].renderQueue = value;
                }
            }
        }
        /// <summary>
        /// Strips the suffix after the last underscore, so an asset named "island_3_SkeletonData"
        /// gives "island_3". The result is cached in transform.name. If the asset name has no
        /// underscore, LastIndexOf returns -1 and Substring throws.
        /// </summary>
        public string IslandName{
            get{
                if(!isInitName && IslandSpData!=null){
                    isInitName = true;
                    var islandName = IslandSpData.name;
                    transform.name = islandName.Substring(0,islandName.LastIndexOf('_'));
                }
                return transform.name;
            }
        }
        /// <summary>
        /// Parses the text after the first underscore, so "island_3" gives 3. The value is cached
        /// only once it is 0 or more.
        /// </summary>
        public int IslandIndex{
            get{
                if(mIslandIndex<0){
                    var name = IslandName;
                    mIslandIndex = int.Parse(name.Substring(name.IndexOf('_')+1));
                }
                return mIslandIndex;
            }
        }
        public Transform Parent{
            set{transform.SetParent(value);}
        }
        public void UpdateLocalPos(){
            mOrigin = transform.localPosition;
        }
        public void SetIslandColor(Color color){
            m_SpAnimation.skeleton.SetColor(color);
        }
        public void SetLockerColor(Color color){
            if(isUnlocked){
                return;
            }
            m_SpLocker.skeleton.SetColor(color);
        }
        /// <summary>
        /// 0.017453292 converts degrees to radians. Cosine scales the long axis on x and sine the
        /// short axis on z, so with axes 10 and 4, angle 90 gives x ≈ 0 and z = 4.
        /// </summary>
        public void SetPosition(float angle){
            float degree = angle * 0.017453292f;
            mCurPos.x = mHalfLongAxis * Mathf.Cos(degree);
            mCurPos.z = mHalfShortAxis * Mathf.Sin(degree);
            transform.localPosition = mCurPos;

		}
		/// <summary>
		/// An empty name freezes the current animation by setting TimeScale to 0 instead of
		/// clearing it. A non-empty name loops on track 0.
		/// </summary>
		public void PlayAnimation(string aniName){
			if(!string.IsNullOrEmpty(aniName)){
               	m_SpAnimation.state.TimeScale = 1.0f;
                m_SpAnimation.state.SetAnimation(0, aniName, true);
            }else{
                m_SpAnimation.state.TimeScale = 0.0f;
            }
		}
		/// <summary>
		/// Borrows a pooled SoundNotice for the unlock sound and returns it. The chain runs
		/// locker_open, then DisapperLocker, then locker_disappear, then UnlockCallBack. The
		/// appended lambda runs after the caller's callback, so IsUnlocked becomes true last; with
		/// a null callBack, only the lambda runs.
		/// </summary>
		public void UnlockIsland(float time,Action callBack = null){
            var sound = Pooling<SoundNotice>.From(null);
            sound.PlayAudio(mConfig["sound_island_unlock"].str, false, null, 1f, 0f, false);
            Pooling<SoundNotice>.To(sound, null);
            callBack += ()=>{ //解锁完成回调
                IsUnlocked = true;
            };
            mLockerCallBack = callBack;
            m_SpLocker.AnimationState.SetAnimation(0,mConfig["locker_open"].str,false);
            m_SpLocker.AnimationState.Complete += DisapperLocker;//锁打开动画播完，播放消失动画
		}
        /// <summary>
        /// Runs once the disappear animation ends and clears the callback, so it cannot fire twice.
        /// </summary>
        private void UnlockCallBack(TrackEntry trackEntry){
            m_SpLocker.AnimationState.Complete -= UnlockCallBack;
            if(mLockerCallBack!=null){ //锁消失动画播完，开放地块交互
                mLockerCallBack();
                mLockerCallBack = null;
            }
        }
        /// <summary>
        /// Unsubscribes before subscribing the next handler, so each Complete event advances the
        /// chain by exactly one step.
        /// </summary>
        private void DisapperLocker(TrackEntry trackEntry){
            m_SpLocker.AnimationState.Complete -= DisapperLocker;
            m_SpLocker.AnimationState.SetAnimation(0,mConfig["locker_disappear"].str,false);
            m_SpLocker.AnimationState.Complete += UnlockCallBack;
        }
        /// <summary>
        /// 打开对话框（选择故事)
        /// </summary>
        /// <param name="callBack"></param>
        /// <param name="idleCallback"></param>
		public void OpenDialog(Action callBack = null,Action idleCallback = null , int gameType = 0){
            m_Dialog.gameObject.SetActive(true);
            if(gameType < 3){
                isReview = false;
            }else{
                isReview = true;
            }
            m_Dialog.state.TimeScale = mDialogAppearScale;
            m_Dialog.state.SetAnimation(0,isReview?mConfig["dialog_appear"].str: mConfig["dialog_qianshui_appear"].str, false);
            mOpenedCallBack = callBack;
            mIdleCallBack = idleCallback;
            m_Dialog.state.Complete += Open_Complete;
        }
        /// <summary>
        /// With an idle callback, the idle animation plays once so Idle_Complete can fire;
        /// otherwise it loops. The opened callback runs after the idle animation has started.
        /// </summary>
        private void Open_Complete(TrackEntry trackEntry){
		    m_Dialog.state.Complete -= Open_Complete;
            m_Dialog.state.TimeScale = mDialogIdleScale;
            if(mIdleCallBack!=null){
                m_Dialog.state.SetAnimation(0,isReview ? mConfig["dialog_fuxi_idle"].str:mConfig["dialog_qianshui_idle"].str ,false);
                m_Dialog.state.Complete += Idle_Complete;
            }else{
                m_Dialog.state.SetAnimation(0, isReview?mConfig["dialog_fuxi_idle"].str:mConfig["dialog_qianshui_idle"].str, true);
            }
            if(mOpenedCallBack!=null){
                mOpenedCallBack();
                mOpenedCallBack = null;
            }
        }
        /// <summary>
        /// Has no null check because it is subscribed only when mIdleCallBack was non-null.
        /// </summary>
        private void Idle_Complete(TrackEntry trackEntry){
            m_Dialog.state.Complete -= Idle_Complete;
            //Idle状态播完一遍, 可以进入故事线
            mIdleCallBack();
            mIdleCallBack = null;
        }
        /// <summary>
        /// 关闭对话框
        /// </summary>
        /// <param name="callBack"></param>
		public void CloseDialog(Action callBack = null){

            m_Dialog.state.TimeScale = mDialogDisappearScale;

            m_Dialog.state.SetAnimation(0,isReview ? mConfig["dialog_fuxi_disappear"].str : mConfig["dialog_qianshui_disappear"].str,false);
            if(callBack!=null){
                mClosedCallBack = callBack;
                m_Dialog.state.Complete += Close_Complete;
            }
        }
        private void Close_Complete(TrackEntry trackEntry){
            m_Dialog.state.Complete -= Close_Complete;
            if(mClosedCallBack!=null){
                mClosedCallBack();
                mClosedCallBack = null;
            }
            m_Dialog.gameObject.SetActive(false); //一定要关掉，若不关掉，而动画混乱放置的话，可能出现didaoloading背景
        }
        /// <summary>
        /// Resets the sprite to transparent and then fades it to full alpha through TweenUtils,
        /// while the appear animation's completion hands off to the looping idle animation.
        /// </summary>
        public void OpenShowDialog(Sprite target){
            m_ShowDialog.skeleton.A = 0;
            m_ShowDialog.state.SetAnimation(0,mConfig["dialog_show_appear"].str, false);
            mIsShowDialogOpenOver = false;
            m_ShowAlpha.sprite = target;
            m_ShowDialog.skeleton.A = 1;
            m_ShowDialog.state.Complete += Open_Show_Complete;
            var originalColor = m_ShowAlpha.color;
            originalColor.a = 0;
            m_ShowAlpha.color = originalColor;
            m_ShowAlpha.gameObject.SetActive(true);
            TweenUtils.FadeTo(m_ShowAlpha, 1f, 0.3f, 0.3f, EaseType.Linear);
        }
        private void Open_Show_Complete(TrackEntry trackEntry){
            m_ShowDialog.state.Complete -= Open_Show_Complete;
            mIsShowDialogOpenOver = true;
            m_ShowDialog.state.SetAnimation(0,mConfig["dialog_show_idle"].str, true);
        }
        //关闭绘本
        public void CloseShowDialog(Action callBack){
            if(!mIsShowDialogOpenOver) //没开完关的时候删除动画完成事件
            {
                m_ShowDialog.state.Complete -= Open_Show_Complete;
            }
            m_ShowDialog.state.SetAnimation(0, mConfig["dialog_show_disappear"].str, false);
            m_ShowAlpha.gameObject.SetActive(false);
            m_ShowDialog.state.Complete += Show_Close_Complete;
            mShowCloseCB = callBack;
        }
        /// <summary>
        /// Clears mShowCloseCB after invoking it, so a later Complete event cannot repeat the
        /// callback.
        /// </summary>
        private void Show_Close_Complete(TrackEntry trackEntry){
            m_ShowDialog.state.Complete -= Show_Close_Complete;
            if(mShowCloseCB!=null){
                mShowCloseCB();
                mShowCloseCB = null;
            }
        }
        /// <summary>
        /// Instantiate copies this GameObject, and Awake runs on the copy, renaming it "IslandItem"
        /// and reloading the config.
        /// </summary>
        public IslandItem Clone(){
            return Instantiate(this);
        }
    }
}
