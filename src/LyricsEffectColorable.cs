/*
 * Lyric effect that reveals a word by widening a mask across it. It can also play a one-shot Spine
 * clip that finishes just as the reveal begins. SetRectTF and SetSpineAni must both be called
 * before StartRunning, because it reads the mask, the word and the clip duration that they store.
 */
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// Values are compared against LyricsInfo.effectType when the queue item picks its effect.
/// </summary>
enum LyricsEffectType
{
    /// <summary>
    /// 可变色
    /// </summary>
    ColorChange = 0,

    /// <summary>
    /// 等待小人出现
    /// </summary>
    WaitAni = 1
}

public class LyricsEffectColorable : ILyricsEffect
{
    private string mWaitAniName;
    private float mWaitAniDuration;
    private RectTransform mCurWord = null;
    private SkeletonGraphic mWaitAni = null;
    private RectTransform mMaskTranform = null;

    public void StartRunning(float delay, float duration ,TweenCallback completion = null)
    {
        // The mask grows to the word's scaled width plus 20 units, linearly over duration, after
        // delay; completion fires when the growth ends.
        mMaskTranform.DOSizeDelta(new Vector2(mCurWord.sizeDelta.x * mCurWord.localScale.x + 20f, mMaskTranform.sizeDelta.y), duration).SetEase(Ease.Linear).OnComplete(completion).SetDelay(delay);
        // The wait clip is scheduled only when the delay can hold its full length, so that it ends
        // as the mask starts growing; for example, a delay of 3 and a clip of 1.2 start the clip
        // after 1.8.
        if(delay >= mWaitAniDuration)
            StartWaitAni(delay - mWaitAniDuration);
    }

    public void SetRectTF(ref RectTransform tf, ref RectTransform wordTF)
    {
        mMaskTranform = tf;
        mCurWord = wordTF;
    }

    public void SetSpineAni(ref SkeletonGraphic waitAni)
    {
        mWaitAni = waitAni;
        // Uses the skeleton's second animation (index 1), so the skeleton data needs at least two
        // animations.
        mWaitAniName = mWaitAni.SkeletonData.animations.Items[1].name;
        mWaitAniDuration = mWaitAni.SkeletonData.animations.Items[1].duration;
    }

    private void StartWaitAni(float waitAniDelay)
    {
        // Tweening the scale to its current value changes nothing and serves only as a timer for
        // waitAniDelay.
        mWaitAni.transform.DOScale(mWaitAni.transform.localScale, waitAniDelay).OnComplete(PlayWaitAni);
    }

    private void PlayWaitAni()
    {
        mWaitAni.gameObject.SetActive(true);
        // The clip plays once without looping, and its Complete handler hides the skeleton again.
        mWaitAni.AnimationState.SetAnimation(0, mWaitAniName, false).Complete += SpineCallBack;
    }

    private void SpineCallBack(Spine.TrackEntry trackEntry)
    {
        mWaitAni.gameObject.SetActive(false);
    }
}
