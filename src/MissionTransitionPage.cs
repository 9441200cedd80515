using UnityEngine;
using Jalnera.Framework.UI;
using Spine.Unity;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Spine;
using Jalnera.Framework.Tools;

/// <summary>
/// 通用面板，用于播放不同的功能spine动画
/// </summary>
public class MissionTransitionPage : UIPage
{
    private NoticeManager mNoticeManager;
    /// <summary>
    /// Maps an animation name to the notice id that is sent when that animation completes.
    /// </summary>
    private KeyValueList<string,int> mSpineCompleteMsgs = new KeyValueList<string, int>();

    private bool mIsLooping;
    private string mCurrentSpineName;
    
    public SkeletonGraphic missionTransitionSpine;
    
    protected override void Init()
    {
        base.Init();
        
        mNoticeManager = Singletons<NoticeManager>.Instance;
        
    }

    /// <summary>
    /// 收到spine动画结束回调
    /// </summary>
    /// <param name="trackEntry"></param>
    private void SpineAniOver(TrackEntry trackEntry)
    {
        // A notice is sent only if one was registered for the animation now playing and the
        // completion does not come from a loop pass. Otherwise completion is ignored.
        if ((trackEntry == null || !trackEntry.Loop) && mSpineCompleteMsgs.IsContainsKey(mCurrentSpineName))
        {            
            // The notice is borrowed from the pool and returned right after Call.
            var notice = Pooling<CommonValueNotice<int>>.From();
            notice.Call(Consts.NOTICE_MISSION_TRANSFER_OVER, mSpineCompleteMsgs[mCurrentSpineName]);
            Pooling<CommonValueNotice<int>>.To(notice);
        }
    }

    protected override void OnOpen(object sender = null, IUIEventArg arg = null)
    {
        base.OnOpen(sender, arg);

        //发送通知
        missionTransitionSpine.AnimationState.Complete += SpineAniOver;
    }

    protected override void OnClose(object sender = null, IUIEventArg arg = null)
    {
        base.OnClose(sender, arg);

        missionTransitionSpine.AnimationState.Complete -= SpineAniOver;

        // Registrations are cleared on close, so callers must call AddSpineNotice again after each
        // open.
        mSpineCompleteMsgs.Clear(false);
    }

    /// <summary>
    /// 增加动画结束通知
    /// </summary>
    /// <param name="spineName"></param>
    /// <param name="completeMsg"></param>
    public void AddSpineNotice(string spineName, int completeMsg)
    {
        mSpineCompleteMsgs.Put(spineName, completeMsg);
    }

    /// <summary>
    /// 开始播放spine动画
    /// </summary>
    /// <param name="spineName"></param>
    /// <param name="isLoop"></param>
    public void StartTransition(string spineName,bool isLoop)
    {
        // A looping animation never sends its notice on its own. Replacing it fires its completion notice
        // by hand first, so listeners waiting for it still hear back.
        if (mIsLooping)
        {
            // A null track entry marks a completion fired by hand, which SpineAniOver always sends.
            SpineAniOver(null);
        }
        
        // The loop flag and name are stored before playing, so the next completion resolves
        // against this animation.
        mIsLooping = isLoop;
        mCurrentSpineName = spineName;
        missionTransitionSpine.AnimationState.SetAnimation(0, spineName, isLoop);
    }

    protected override void Purge()
    {
        base.Purge();

        missionTransitionSpine.AnimationState.Complete -= SpineAniOver;
        missionTransitionSpine = null;
        mNoticeManager = null;

        Utils.Reclaim(ref mSpineCompleteMsgs, true, false);
    }
}
