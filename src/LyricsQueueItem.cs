/*
 * One lyric line as a unit of a queue. The constructor picks an effect from the line's effectType
 * and hands it the mask, word and skeleton. Commit first reports the lyric text through
 * OnBeforeCommit, then runs the effect. The effect's completion calls QueueNext, which raises
 * OnNextUnit so the queue advances. Dispose clears the effect and every callback once.
 */
using System;
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using Spine.Unity;
using UnityEngine;

public class LyricsQueueItem : IQueueExecuter
{
    private ILyricsEffect mEffect;
    private LyricsInfo mLyricsInfo;
    private bool mIsDispose = false;

    public LyricsQueueItem(ref RectTransform tf, ref RectTransform wordTF, ref SkeletonGraphic waitAni, LyricsInfo info)
    {
        mLyricsInfo = info;
        mEffect = GetLyricsEffect(info); //比如某些歌词特效比较的特殊，可提出来，使其不归在一起处理
        mEffect.SetRectTF(ref tf, ref wordTF);
        mEffect.SetSpineAni(ref waitAni);
    }

    //获取歌词特效
    private ILyricsEffect GetLyricsEffect(LyricsInfo info)
    {
        ILyricsEffect result = null;
        switch (info.effectType)
        {
            // Any effectType other than WaitAni, including unknown values, falls through to the
            // colour effect.
            case (int)LyricsEffectType.ColorChange:
            default:
                result = new LyricsEffectColorable();
                break;
            case (int)LyricsEffectType.WaitAni:
                result = new LyricsEffectWaitAni();
                break;
        }
        return result;
    }

    #region IQueueExecuter实例方法

    

    public Action<string> OnBeforeCommit { get; set; }

    public virtual void Dispose()
    {
        // Repeated Dispose calls do nothing after the first.
        if(mIsDispose)
            return;

        OnBeforeCommit = null;
        mEffect = null;

        mIsDispose = true;
        OnNextUnit = null;
        OnUnitExecuted = null;
        OnUnitCompleted = null;
    }

    public virtual void Commit()
    {
        // OnBeforeCommit is invoked without a null check, so it must be assigned before Commit;
        // Commit also cannot run after Dispose, since mEffect is then null.
        OnBeforeCommit(mLyricsInfo.CurLyrics);
        mEffect.StartRunning(mLyricsInfo.Delay, mLyricsInfo.Duration, QueueNext );
    }

    public void QueueNext()
    {
        OnNextUnit?.Invoke(this);
    }

    /// <summary>
    /// Each item counts as a single queue unit.
    /// </summary>
    public int QueueSize { get { return 1; } }
    public QueueNextUnit OnNextUnit { get; set; }
    public QueueUnitCompleted OnUnitCompleted { get; set; }
    public QueueUnitExecuted OnUnitExecuted { get; set; }

    public Action ActionUnit { get; set; }
    public MethodElement MethodUnit { get; set; }

    #endregion
}
