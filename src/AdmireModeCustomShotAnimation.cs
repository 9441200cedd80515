/*
 * Plays one configured camera-style shot inside a UI panel. Init fills AdmireModeCustomShotConfig
 * from a shot id, then copies its values onto this transform: scale, start position, mask,
 * background and a paused background Spine. It then returns the config's pooled data and starts a
 * coroutine that waits the given time before running the move, beat or default animation chosen by
 * the animation type. Each animation resumes the background Spine, restores the shot scale and
 * attaches the role skeleton. When Init was given _hasComplete true, the end of the animation
 * sends the LoadOtherScene notice.
 */
using System.Collections;
using DG.Tweening;
using Jalnera.Framework.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AdmireModeCustomShotAnimation : MonoBehaviour
{
    #region 字段
    // 镜头参数配置
    public AdmireModeCustomShotConfig CustomShotConfig;
    // 角色spine对象
    public GameObject skeleton;
    // 角色节点类型
    private int mAnimationType;
    // 等待时间
    private float mWaitTime;
    // 是否切换场景
    private bool hasComplete;
    // 镜头缩放
    private Vector3 mShotScale;
    // 背景对象
    private GameObject mBgSpineObj;
   // 背景spine
    private Spine.Unity.SkeletonGraphic mBgSpine;
    // 背景播放速度
    private float mBgSpineSpeed;
    #endregion
    #region 方法
    /// <summary>
    ///初始化
    /// </summary>
    /// <param name="index">配置ID</param>
    /// <param name="waitTime">缩放等待时间</param>
    public void Init(string index, float waitTime, bool _hasComplete = false)
    {
        hasComplete = _hasComplete;
        mWaitTime = waitTime;
        CustomShotConfig.Init(index);
        InitCustomShot();
        // Recycling comes after InitCustomShot, which reads only the config's cached fields;
        // GetMessage has already copied every value out of the pooled model during
        // CustomShotConfig.Init.
        CustomShotConfig.Recycling();
        PlayAnimation();
    }
    //**
    // * 初始化镜头
    // */
    public void InitCustomShot()
    {
        mShotScale = CustomShotConfig.ShotScale;
        mAnimationType = CustomShotConfig.AnimationType;
        // Scale is applied now and zeroed again below for inactive shots; every play method
        // restores it when the wait ends, so inactive shots pop in late.
        transform.localScale = mShotScale;
        transform.localPosition = CustomShotConfig.StartPos;
        SetMask();
        SetBG();
        // An inactive shot stays invisible until its animation starts. Each play method
        // restores the scale when it starts.
        if (!CustomShotConfig.IsActive) transform.localScale = Vector3.zero;
    }
    /**
     * 遮罩
     */
    private void SetMask()
    {
        if (CustomShotConfig.IsOpenMask)
        {
            transform.GetComponent<Mask>().enabled = true;
        }
        // SetMask runs before SetBG and both write the same Image, so a configured BgSprite
        // replaces MaskSprite.
        if (CustomShotConfig.MaskSprite != null)
        {
            transform.GetComponent<Image>().sprite = CustomShotConfig.MaskSprite;
        }
    }

    /**
     * 底图
     */
    private void SetBG()
    {
        if (CustomShotConfig.BgSprite != null)
        {
            // 贴图
            transform.GetComponent<Image>().sprite = CustomShotConfig.BgSprite;
        }
        else
        {
            // 底色
            transform.GetComponent<Image>().color = CustomShotConfig.BgColor;
        }
        if (CustomShotConfig.BgSpine != null)
        {
            // The background Spine is created as a child of the shot and frozen with timeScale 0.
            // Its configured speed is kept in mBgSpineSpeed so the play methods can resume it
            // after the wait.
            mBgSpineObj = Instantiate(CustomShotConfig.BgSpine, transform);
            mBgSpine = mBgSpineObj.GetComponent<Spine.Unity.SkeletonGraphic>();
            mBgSpineSpeed = mBgSpine.timeScale;
            mBgSpine.timeScale = 0.0f;
        }
    }
    /**
     * 角色spine
     */
    private void SetSkeleton()
    {
        if (CustomShotConfig.HasRoleSpine && skeleton != null)
        {
            // The role skeleton is reparented and placed only when an animation starts, not during
            // Init.
            skeleton.transform.SetParent(transform);
            if (CustomShotConfig.RoleIsMiddle)
                skeleton.transform.SetSiblingIndex(skeleton.transform.parent.childCount - 2);//+1: 若角色在镜头中id在中间偏上
            skeleton.transform.localScale = CustomShotConfig.RoleScale;
            skeleton.transform.localPosition = CustomShotConfig.RolePosition;
            skeleton.transform.localEulerAngles = CustomShotConfig.RoleRotation;
        }
    }
    /// <summary>
    /// 镜头动画
    /// </summary>
    public void PlayAnimation()
    {
        // Types 1 and 2 pick move and beat; any other value, including 0, falls back to the
        // default animation. All three first wait mWaitTime.
        switch (mAnimationType)
        {
            case 1://移动镜头
                StartCoroutine(wait(mWaitTime, ShotMoveAnimation));
                break;
            case 2://跳动镜头
                StartCoroutine(wait(mWaitTime, ShotBeatAnimation));
                break;
            default://默认动画（不缩放，不移动，但存在时间）
                StartCoroutine(wait(mWaitTime, ShotDeafaultAnimation));
                break;

        }
    }
    /// <summary>
    /// 移动动画
    /// </summary>
    public void ShotMoveAnimation()
    {
        if (CustomShotConfig.BgSpine != null)
        {
            mBgSpine.timeScale = mBgSpineSpeed;
        }
        transform.localScale = mShotScale;
        SetSkeleton();
        // The shot scale is restored above, so an inactive shot becomes visible as it moves.
        Tween tween = transform.DOLocalMove(CustomShotConfig.EndPos, CustomShotConfig.AnimationTime);
        // Without _hasComplete the tween runs but nothing is chained after it, so the shot simply
        // holds its end position.
        if (hasComplete)
        {
            tween.OnComplete(ShotAnimationEnd);
        }
    }
    /// <summary>
    /// 跳动动画
    /// </summary>
    public void ShotBeatAnimation()
    {
        if (CustomShotConfig.BgSpine != null)
        {
            mBgSpine.timeScale = mBgSpineSpeed;
        }
        transform.localScale = mShotScale;
        SetSkeleton();
        Tween tween = null;
        if (skeleton != null)
        {
            // The skeleton stretches to 1.1 times its height and back. Eight yoyo loops of 0.2 s
            // give four beats over 1.6 s, and OnComplete fires after the last loop.
            tween = skeleton.transform.DOScaleY(1.1f * skeleton.transform.localScale.y, .2f).SetLoops(8, LoopType.Yoyo);
        }
        else
        {
            // Without a skeleton, the same 8-loop, 1.6 s tween runs on the shot itself, which
            // still times the completion callback.
            tween = transform.DOScaleY(1.0f * transform.localScale.y, .2f).SetLoops(8, LoopType.Yoyo);

        }
        if (hasComplete)
        {
            tween.OnComplete(ShotAnimationEnd);
        }
    }

    /// <summary>
    /// 默认动画（不缩放，不移动，但存在时间）
    /// </summary>
    public void ShotDeafaultAnimation()
    {
        if (CustomShotConfig.BgSpine != null)
        {
            mBgSpine.timeScale = mBgSpineSpeed;
        }
        transform.localScale = mShotScale;
        SetSkeleton();
        if (hasComplete)
        {
            // The default shot has no tween, so its AnimationTime is spent in a coroutine before
            // ending.
            StartCoroutine(wait(CustomShotConfig.AnimationTime, ShotAnimationEnd));
        }
        else
        {
            StartCoroutine(wait(CustomShotConfig.AnimationTime, null));
        }
    }
    /// <summary>
    /// 等待方法
    /// </summary>
    /// <param name="waitTime"></param>
    /// <param name="action"></param>
    /// <returns></returns>
    IEnumerator wait(float waitTime, UnityAction action = null)
    {
        // WaitForSeconds uses scaled time, so the delay stretches or pauses with Time.timeScale.
        yield return new WaitForSeconds(waitTime);
        if (action != null) action();
    }

    /// <summary>
    /// 动画结束
    /// </summary>
    void ShotAnimationEnd()
    {
        // LoadOtherScene is broadcast through NoticeManager; this class only sends it.
        NoticeManager.Instance.SendNotice(NoticeName.LoadOtherScene);
    }
    #endregion

}
