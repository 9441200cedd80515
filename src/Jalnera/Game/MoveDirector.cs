/*
 * Drives a ring of islands as a rotating carousel under the main camera. Awake reads layout
 * numbers from a client config named after this object, and Init clones the template island into
 * the ring. StartMoving registers RotateIslands with the per-frame updater. RotateIslands moves
 * every island toward its predecessor's angle, then advances the active index and chains further
 * steps for multi-step jumps. It finally unlocks the new island and calls SoundUnlockCallback,
 * which plays the island's sound and starts polling for a tap in OnTouchIsland. A tap opens the
 * island's dialogs.
 */
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using System;
using System.Collections.Generic;
using UnityEngine;
using ObjectPool = Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
[Obsolete("Will drop it")]
public class MoveDirector : MonoBehaviour
{
	[SerializeField]
	private Color m_islandColor = Color.white;

	[SerializeField]
	private Color m_lockerColor = Color.white;

	[SerializeField]
	private AnimationCurve m_ScaleCurve;

	[SerializeField]
	private AnimationCurve m_PositionCurve;

	[SerializeField]
	private AnimationCurve m_FirstPlayCurve;

	[SerializeField]
	private SpriteRenderer m_BgSprite;

	[SerializeField]
	private IslandItem m_TemplateSprite;

	[SerializeField]
	private Spine.Unity.SkeletonDataAsset[] m_islandSpDatas;

	[SerializeField]
	private Spine.Unity.SkeletonDataAsset[] m_dialogSpDatas;

	[SerializeField]
	private Sprite[] m_Bgimags;

	[SerializeField]
	private Sprite[] m_AlphabetList;

	[SerializeField]
	private List<AudioClip> m_soundList;

	private float mMoveTime = 1f;

	private float mFirstPlayIntervalTime = 1f;

	private float mFrontOffsetY = 0.8f;

	private float mIslandScale = 0.7f;

	private float mIslandBackScale = 0.5f;

	private bool isApplicationFocus = true;

	private int mFrontOrder = 1;

	private int mBackOrder = -1;

	private int mIslandCount = 5;

	/// <summary>
	/// Index of the island at the centre front; set to 1 by Init and advanced with wrap-around
	/// after every rotation step.
	/// </summary>
	private int mCurActiveIndex = -1;

	/// <summary>
	/// The carousel, in ring order: island i always rotates toward the angle island i-1 held, and
	/// island 0 toward the last one.
	/// </summary>
	private IslandItem[] mIslands;

	private float mTimeCount;

	private float mBackOffsetY;

	private float mHalfLong;

	private float mHalfShort;

	private bool mIsMoving;

	private bool mCanGoGame;

	private bool mIsPlayingIslandAudio;

	private bool mIsGetRandomWords;

	private bool mIsCloseFirstNav;

	private int mStartIndex;

	/// <summary>
	/// Rotation steps still to run after the current one; while above zero, the faster first-play
	/// curve and interval are used.
	/// </summary>
	private int mPlayTimes;

	private int mBgRenderDepth;

	private int mMaskRenderDepth;

	private JSONObject mConfig;

	private ProxyEnMissions proxyEnMissions;

	/// <summary>
	/// Caller callback kept from the first StartMoving of a jump and run once, when the final
	/// island is ready.
	/// </summary>
	private Action mCallBack;

	/// <summary>
	/// Set when ShowCurrentLetter has to wait for the active island to unlock; SoundUnlockCallback
	/// then runs mUnlockCallback once and clears both.
	/// </summary>
	private bool mNeedHandleUnlock;

	private Action mUnlockCallback;

	/// <summary>
	/// Toggles the parent object, which Init attaches under the main camera, so the whole carousel
	/// shows or hides together.
	/// </summary>
	public bool IsActive
	{
		get
		{
			return this.transform.parent.gameObject.activeSelf;
		}
		set
		{
			this.transform.parent.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Reports 0 until Init has built the ring.
	/// </summary>
	public int IslandsCount
	{
		get
		{
			if (this.mIslands == null)
			{
				return 0;
			}
			return this.mIslands.Length;
		}
	}

	/// <summary>
	/// Sprite 0 of m_Bgimags is the day background and sprite 1 the night one.
	/// </summary>
	public bool IsDaytime
	{
		set
		{
			if (value)
			{
				this.m_BgSprite.sprite = this.m_Bgimags[0];
			}
			else
			{
				this.m_BgSprite.sprite = this.m_Bgimags[1];
			}
		}
	}

    private void Awake() {
        // Lets any sender of this notice receive a reference to this director through SendSelf.
        Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GET_NAVIGATION_REF, SendSelf);
        mConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig(transform.name);
        proxyEnMissions = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);

        // Without a config, the field defaults above stay in force.
        if (mConfig != null)
        {
            mMoveTime = mConfig["move_time"].f;
            mFirstPlayIntervalTime = mConfig["first_play_interval_time"].f;
            mIslandCount = (int)mConfig["island_count"].f;
            mBackOffsetY = mConfig["back_offset_y"].f;
            mFrontOffsetY = mConfig["front_offset_y"].f;
            mFrontOrder = (int)mConfig["front_order"].f;
            mBackOrder = (int)mConfig["back_order"].f;
            mIslandScale = mConfig["island_front_scale"].f;
            mIslandBackScale = mConfig["island_back_scale"].f;
            mBgRenderDepth = (int)mConfig["bg_render_depth"].f;
            mMaskRenderDepth = (int)mConfig["mask_render_depth"].f;
            mHalfLong = mConfig["island_half_long"].f;
            mHalfShort = mConfig["island_half_short"].f;
        }

        "ActiveAudioList".Var(m_soundList).VarEnd<ISoundNotice>("SoundNotice", null, false);
    }

	public void Init(int startIsland = 1)
    {
		// 调整在Camera下的位置
		string[] arr = mConfig["islandpare_local_pos"].str.Split('_');
		this.transform.parent.SetParent(Camera.main.transform, false);
		this.transform.parent.localPosition = new Vector3(float.Parse(arr[0]), float.Parse(arr[1]), float.Parse(arr[2]));
		// 生成画面
		this.mIslands = new IslandItem[this.mIslandCount];
		this.mCurActiveIndex = 1;
        this.mStartIndex = startIsland;
        // addIndex selects which spine data each slot shows. With 5 islands and startIsland 1, it
        // goes 0 → -1 (wraps to 4) for slot 0, then 5 (wraps to 0), 1, 2, 3. The centre slot 1
        // therefore gets data startIsland-1, and its neighbours get the entries on either side.
        int addIndex = startIsland - 1;
		Vector3 zero = Vector3.zero;
		for (int i = 0; i < this.mIslandCount; i++)
		{
			this.mIslands[i] = this.m_TemplateSprite.Clone();
			this.mIslands[i].Parent = base.transform;
			this.mIslands[i].OrderLayer = this.mFrontOrder;
			zero.y = this.mFrontOffsetY;
			// Slots 0–2 form the front arc: left edge at 90 plus the front offset, centre at 90,
			// right at 90 minus it. Slot 0 sits on the back layer as the point that leaves the
			// front. Slots 3 and up sit behind at -90 plus or minus the back offset, and slot 3 is
			// the point that comes forward next.
			if (i == 0)
			{
                    addIndex--;
					this.mIslands[i].OrderLayer = this.mBackOrder;
					this.mIslands[i].IsOnLeftPoint = true;
				this.mIslands[i].CurAngle = 90f + this.mConfig["front_angle_offset"].f;
			}
			else if (i == 1)
			{
                    addIndex++;
					this.mIslands[i].CurAngle = 90f;
			}
			else if (i == 2)
			{
                    addIndex++;
					this.mIslands[i].CurAngle = 90f - this.mConfig["front_angle_offset"].f;
			}
			else if (i == 3)
			{
					this.mIslands[i].OrderLayer = this.mBackOrder;
                    addIndex++;
				this.mIslands[i].IsOnRightPoint = true;
				zero.y = this.mBackOffsetY;
				this.mIslands[i].CurAngle = -90f + this.mConfig["back_angle_offset"].f;
			}
			else
			{
					this.mIslands[i].OrderLayer = this.mBackOrder;
                    addIndex++;
				zero.y = this.mBackOffsetY;
				this.mIslands[i].CurAngle = -90f - this.mConfig["back_angle_offset"].f;
			}

            if (addIndex < 0)
            {
                addIndex = this.mIslandCount - 1;
            } else if (addIndex == 5) {
				addIndex = 0;
			}
			this.mIslands[i].CurPosition = zero;

			this.mIslands[i].DialogSpineData = this.m_dialogSpDatas[addIndex];

			this.mIslands[i].IslandSpData = this.m_islandSpDatas[addIndex];
			this.mIslands[i].VisableObject = true;
		}
		// Depth, unlock state, scale and alpha are applied 0.1 seconds later, through
		// SetIslandDepth.
		TweenUtils.Timer(0.1f, new Action(this.SetIslandDepth));

        "ActiveAudioList".Var(m_soundList).VarEnd<ISoundNotice>("SoundNotice", null, false);
	}

	public void EnableIslandTouch()
	{
        SoundUnlockCallback();
	}

    public void StartMoving(int jump = 0, Action callBack = null)
    {
        // Ignored while a rotation is running; RotateIslands clears mIsMoving before chaining the
        // next step.
        if (mIsMoving) return;
        mIsMoving = true;

        // A jump of n runs n rotations. For jump 3, mPlayTimes becomes 2. Each finished step calls
        // StartMoving(mPlayTimes), which stores it minus one. Steps one and two use the first-play
        // curve, and step three uses the normal one.
        if (jump > 0)
        {
            mPlayTimes = jump -= 1;
        }

        Singletons<GameUpdater>.Instance.Add(RotateIslands);

        SoundNotice sound = ObjectPool.Pooling<SoundNotice>.From();
        sound.PlayAudio(mConfig["sound_island_switch"].str);
        ObjectPool.Pooling<SoundNotice>.To(sound);

        // Chained calls pass no callback, so the callback from the first call of a jump is the one
        // kept.
        if (mCallBack == null)
        {
            mCallBack = callBack;
        }
    }
    public void ShowCurrentLetter()
    {
        if (proxyEnMissions.GameType >= 3)
        {
            return; // 复习关或听单词的时候不显示字母
        }
        // Defers the letter until the active island has unlocked; SoundUnlockCallback calls this
        // method again.
        if (!mNeedHandleUnlock && !mIslands[mCurActiveIndex].IsUnlocked)
        {
            mNeedHandleUnlock = true;
            mUnlockCallback = ShowCurrentLetter;
            return;
        }

        string cur_alphabet = proxyEnMissions.CurrentLetter;
        // The letter's position in the config "alphabet" string selects the sprite, so
        // m_AlphabetList must follow the same order.
        int index = mConfig["alphabet"].str.IndexOf(cur_alphabet);

        mIslands[mCurActiveIndex].OpenShowDialog(m_AlphabetList[index]);
    }
    private void SetIslandDepth()
	{
		ProfileProxy dataProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
		for (int i = 0; i < this.mIslandCount; i++)
		{
			// Back islands render just above the background depth, and front islands just above
			// the mask depth.
			if (this.mIslands[i].OrderLayer == this.mBackOrder)
			{
				this.mIslands[i].IslandRenderQueue = this.mBgRenderDepth + 20;
			}
			else
			{
				this.mIslands[i].IslandRenderQueue = this.mMaskRenderDepth + 20;
			}

			if (dataProxy.IsNewClient)
			{
				if (this.mIslands[i].IslandIndex <= this.mStartIndex - 1)
				{
					this.mIslands[i].IsUnlocked = true;
				}
				dataProxy.IsNewClient = false;
			}
			else if (this.mIslands[i].IslandIndex <= this.mStartIndex)
			{
				this.mIslands[i].IsUnlocked = true;
			}

            // Game types above 3 show every island unlocked.
            if (proxyEnMissions.GameType > 3)
            {
                mIslands[i].IsUnlocked = true;
            }

            this.mIslands[i].SetPosition(-this.mIslands[i].CurAngle);
			float num;
			// Slots 0–2 are the front arc. Each one's rounded x picks a scale-curve point: 0 on
			// the left, 1 on the right, 0.5 at the centre. Back islands use the fixed back scale.
			if (i < 3)
			{
				float num2 = Mathf.Round(this.mIslands[i].CurPosition.x);
				if (num2 < 0f)
				{
					this.mIslands[i].LocalSca = Vector3.one * this.m_ScaleCurve.Evaluate(0f);
				}
				else if (num2 > 0f)
				{
					this.mIslands[i].LocalSca = Vector3.one * this.m_ScaleCurve.Evaluate(1f);
				}
				else
				{
					this.mIslands[i].LocalSca = Vector3.one * this.m_ScaleCurve.Evaluate(0.5f);
				}
			}
			else
			{
				this.mIslands[i].LocalSca = Vector3.one * this.mIslandBackScale;
			}
			// Maps z from -mHalfShort..mHalfShort onto 0..1; with mHalfShort 2, z = 0 gives alpha
			// 0.5.
			num = (this.mIslands[i].CurPosition.z + this.mHalfShort) / (2f * this.mHalfShort);
			this.mIslands[i].IslandAlpha = num;
		}
	}

	private void SendSelf(ref INotice param)
	{
		var p = (param as CommonValueNotice<MoveDirector>);
		// Fills the caller's notice with this instance instead of creating a new one.
		p.Value = this;
	}

    private void OnApplicationPause(bool pause)
    {
    }

    private void OnApplicationFocus(bool focus)
    {
    }

    private void OnTouchIsland(int t)
	{
		RaycastHit raycastHit;
		// Fires once per mouse-button release that raycasts onto the active island's own
		// transform.
		if (isApplicationFocus && Input.GetMouseButtonUp(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out raycastHit) && raycastHit.transform != null && raycastHit.transform == this.mIslands[this.mCurActiveIndex].transform)
		{
			// Stops polling and disables the collider, so a single tap is handled only once.
			Singletons<GameUpdater>.Instance.Remove(OnTouchIsland);
			this.mIslands[this.mCurActiveIndex].IsEnableCollider = false;

			// A pooled notice is taken, given the TOUCH_ISLAND subcommand and handed back to the
			// pool.
			NavigationNotice nNotice = ObjectPool.Pooling<NavigationNotice>.From();

            nNotice.SetSubCommand((int)NavigationNoticeCommandMap.TOUCH_ISLAND);
			ObjectPool.Pooling<NavigationNotice>.To(nNotice);
            PlayLittleOSound();

            if (proxyEnMissions.GameType > 3)
            {
                // 不是第一个板块直接过渡，减少玩家等待
                CloseShowDialogCB();
            } 
            else
            {
                this.mIslands[this.mCurActiveIndex].CloseShowDialog(CloseShowDialogCB);
            }
		}
	}

	private void CloseShowDialogCB()
	{
        // DisappearDialog is passed as the callback that closes the dialog again.
        mIslands[this.mCurActiveIndex].OpenDialog(null, this.DisappearDialog, proxyEnMissions.GameType);
    }

    private void RotateIslands(int t)
	{

        // A non-positive move time would never finish the interpolation, so the step is abandoned
        // at once.
        if (mMoveTime <= 0) {
            Singletons<GameUpdater>.Instance.Remove(RotateIslands);
            return;
		}
		this.mTimeCount += Time.deltaTime;
		float num = -1f;
        bool isfirst = false;
        // num is the eased progress, 0..1, of this step; the elapsed-time fraction is clamped, so
        // it stops at the curve's end value.
        if (mPlayTimes > 0) {
			num = this.m_FirstPlayCurve.Evaluate(Mathf.Clamp01(this.mTimeCount / mFirstPlayIntervalTime));
			isfirst = true;
		} else
        {
            num = this.m_PositionCurve.Evaluate(Mathf.Clamp01(this.mTimeCount / this.mMoveTime));
        }
		int num2 = -1;
		Vector3 zero = Vector3.zero;
		for (int i = 0; i < this.mIslands.Length; i++)
		{
			// num2 is the predecessor in the ring, whose current angle this island heads toward.
			num2 = ((i - 1 >= 0) ? (i - 1) : (this.mIslands.Length - 1));
			zero = this.mIslands[i].CurPosition;
			// The island entering from behind lerps height and scale from back to front values,
			// and the one leaving does the reverse.
			if (this.mIslands[i].IsOnRightPoint)
			{
				zero.y = Mathf.Lerp(this.mBackOffsetY, this.mFrontOffsetY, num);
                this.mIslands[i].LocalSca = Vector3.one * Mathf.Lerp(this.mIslandBackScale, this.mIslandScale, num);
            }
			else if (this.mIslands[i].IsOnLeftPoint)
			{
				zero.y = Mathf.Lerp(this.mFrontOffsetY, this.mBackOffsetY, num);
                this.mIslands[i].LocalSca = Vector3.one * Mathf.Lerp(this.mIslandScale, this.mIslandBackScale, num);
            }
			// Front islands in the middle of the arc rescale along the curve: the right one goes
			// from point 1 toward 0.5 and the left one from 0.5 toward 0.
			if (this.mIslands[i].OrderLayer == this.mFrontOrder && !this.mIslands[i].IsOnLeftPoint && !this.mIslands[i].IsOnRightPoint)
			{
				if (Mathf.Round(zero.x) > 0f)
				{
					this.mIslands[i].LocalSca = Vector3.one * this.m_ScaleCurve.Evaluate(1f - num / 2f);
				}
				else if (Mathf.Round(zero.x) < 0f)
				{
					this.mIslands[i].LocalSca = Vector3.one * this.m_ScaleCurve.Evaluate((1f - num) / 2f);
				}
			}
			this.mIslands[i].CurPosition = zero;
			this.mIslands[i].SetPosition(-Mathf.LerpAngle(this.mIslands[i].CurAngle, this.mIslands[num2].CurAngle, num));
			// The tint grows toward the configured island and locker colours as z rises from
			// -mHalfShort to mHalfShort.
			float num3 = (zero.z + this.mHalfShort) / (2f * this.mHalfShort);
			this.mIslands[i].SetIslandColor(Color.Lerp(Color.white, this.m_islandColor, num3));
			this.mIslands[i].SetLockerColor(Color.Lerp(Color.white, this.m_lockerColor, num3));
		}

        if (mTimeCount >= (isfirst ? mFirstPlayIntervalTime : mMoveTime)) {
			Singletons<GameUpdater>.Instance.Remove(RotateIslands);
            this.mTimeCount = 0f;
            mIsMoving = false;
            // Target angles are gathered in a separate pass first. Assigning them in place would
            // make island k read the already-updated angle of island k-1.
            for (int j = 0; j < this.mIslands.Length; j++)
            {
                this.mIslands[j].IsOnLeftPoint = false;
                this.mIslands[j].IsOnRightPoint = false;
                num2 = ((j - 1 >= 0) ? (j - 1) : (this.mIslands.Length - 1));
                this.mIslands[j].NextAngle = this.mIslands[num2].CurAngle;
            }
            for (int k = 0; k < this.mIslands.Length; k++)
            {
                num2 = ((k - 1 >= 0) ? (k - 1) : (this.mIslands.Length - 1));
                this.mIslands[k].CurAngle = this.mIslands[k].NextAngle;
                float num4 = this.mConfig["front_angle_offset"].f;
                // Exact float comparison works here because angles are only copied between
                // islands, not recomputed. The island now at 90 plus the offset becomes the left
                // point that leaves next.
                if (this.mIslands[k].CurAngle == 90f + num4)
                {
                    this.mIslands[k].IsOnLeftPoint = true;
                    this.mIslands[k].OrderLayer = this.mBackOrder;
                    this.mIslands[k].IslandRenderQueue = this.mBgRenderDepth + 20;
                }
                else if (this.mIslands[k].CurAngle == 90f - num4)
                {
                    if (k + 1 == this.mIslandCount)
                    {
                        this.mIslands[0].IsOnRightPoint = true;
                    }
                    else
                    {
                        this.mIslands[k + 1].IsOnRightPoint = true;
                    }
                    this.mIslands[k].OrderLayer = this.mFrontOrder;
                    this.mIslands[k].IslandRenderQueue = this.mMaskRenderDepth + 20;
                }
            }
            // An empty name is passed to the island leaving the centre before the index moves on.
            this.mIslands[this.mCurActiveIndex].PlayAnimation("");

            this.mCurActiveIndex++;
            if (this.mCurActiveIndex == this.mIslandCount)
            {
                this.mCurActiveIndex = 0;
            }

            // More jump steps remain, so the next rotation starts immediately, and unlocking waits
            // for the last one.
            if (mPlayTimes > 0)
            {
                StartMoving(mPlayTimes);
            }
            else
            {
                if (mIslands[this.mCurActiveIndex].IsUnlocked)
                {
                    // 防止首次移动 或者 最后一次移动配音错时 不等待解锁
                    SoundUnlockCallback();
                }
                else
                {
                    // A locked island fades its lock for the configured time, then calls
                    // SoundUnlockCallback.
                    mIslands[this.mCurActiveIndex].UnlockIsland(this.mConfig["unlock_fade_time"].f, SoundUnlockCallback);
                }
                mIslands[this.mCurActiveIndex].UpdateLocalPos();
            }
        }
	}

    private void SoundUnlockCallback()
    {
        // Both flags go false; each setter runs EnterRandomGame, which acts only when both are
        // true.
        IsGetRandomWords = false;
        IsCloseFirstNav = false;

        SoundNotice sound = ObjectPool.Pooling<SoundNotice>.From();
        // The sound key is the active island's name, looked up in the config.
        sound.PlayAudio(mConfig[mIslands[mCurActiveIndex].IslandName].str);
        ObjectPool.Pooling<SoundNotice>.To(sound);

        this.mIslands[mCurActiveIndex].IsEnableCollider = true;
        this.mIslands[mCurActiveIndex].PlayAnimation(this.mConfig["island_ani_idle"].str);
        if (this.mCallBack != null)
        {
            this.mCallBack();
            this.mCallBack = null;
        }

        if (mNeedHandleUnlock)
        {
            mUnlockCallback();
            mUnlockCallback = null;
            mNeedHandleUnlock = false;
        }

        // From here on, OnTouchIsland is polled every frame until it accepts a tap.
        Singletons<GameUpdater>.Instance.Add(this.OnTouchIsland);
    }

    private void PlayLittleOSound()
    {
        SoundNotice sound = ObjectPool.Pooling<SoundNotice>.From();
        string key = "littleo_sound_";
        // Game types 3 and 4 play "littleo_sound_review". Other types pick littleo_sound_0 through
        // littleo_sound_3, because Random.Range excludes its integer maximum.
        if (proxyEnMissions.GameType >= 3 && proxyEnMissions.GameType < 5)
        {
            key += $"{"review"}";
        }
        else
        {
            key += $"{UnityEngine.Random.Range(0, 4)}";
        }
        sound.PlayAudio(mConfig[key].str);
        ObjectPool.Pooling<SoundNotice>.To(sound);
    }
	
	private void DisappearDialog()
    {
        mIslands[mCurActiveIndex].CloseDialog(null);
    }

    private void TransferToSecondNav()
    {
        AppointerIOC.IOC.IOCManager.Appoint<INotice>("TransferToSecondNav", null);
    }

    private bool IsCloseFirstNav
    {
        get { return mIsCloseFirstNav; }
        set
        {
            mIsCloseFirstNav = value;
            EnterRandomGame();
        }
    }
    private bool IsGetRandomWords
    {
        get { return mIsGetRandomWords; }
        set
        {
            mIsGetRandomWords = value;
            EnterRandomGame();
        }
    }

    private void EnterRandomGame()
    {
        // When both conditions hold, the transfer page is set to TO_SYSTEM and the mission state
        // machine is told to go to MONSTER next.
        if (mIsGetRandomWords && mIsCloseFirstNav)
        {
            var view = UIService<UIManager>.Instance.GetView<TransferPage>("TransferPage", false);
            view.transferType = TransferPage.TransitionType.TO_SYSTEM;
            var missionFSMC = FinessECS.FindComponent<MissionFSMComponent>("missionFSM");
            missionFSMC.TransferToNextState = (int)MissionFSMComponent.Status.MONSTER;
            missionFSMC.IsFromFirstNav = false;
        }
    }

    public void Dispose()
    {
        // Destroys the camera-attached parent, and with it every island, after a 0.1 second delay.
        Destroy(transform.parent.gameObject, 0.1f);
    }
}
}
