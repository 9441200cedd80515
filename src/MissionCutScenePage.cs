/*
 * Drives a page holding one Spine graphic. Init fetches the notice manager and hooks the
 * animation-complete callback, and Purge unhooks that callback and drops both references.
 */
using UnityEngine;
using Jalnera.Framework.UI;
using Spine.Unity;
using Jalnera.Framework.Managers;
using Spine;
using Jalnera.Framework.Tools;

/// <summary>
/// 该页面单用于播放每日任务的spine动画
/// </summary>
public class MissionCutScenePage : UIPage
{
    public SkeletonGraphic   missionTransitionSpine;
    public string            spineName;
    private NoticeManager mNoticeManager;
    
    protected override void Init()
    {
        base.Init();

        mNoticeManager = Singletons<NoticeManager>.Instance;
        
        // Subscribed here and removed in Purge, so the animation state keeps no reference to this
        // handler once the page is purged.
        missionTransitionSpine.AnimationState.Complete += SpineAniOver;
    }

    private void SpineAniOver(TrackEntry trackEntry)
    {
    }

    protected override void OnOpen(object sender = null, IUIEventArg arg = null)
    {
        missionTransitionSpine.skeletonDataAsset = null;
        string animationName = null;
        missionTransitionSpine.AnimationState.SetAnimation(0, animationName, false);
    }

    protected override void Purge()
    {
        base.Purge();

        missionTransitionSpine.AnimationState.Complete -= SpineAniOver;
        missionTransitionSpine = null;
        mNoticeManager = null;
    }
}
    
public class CutSceneParam
{
}
