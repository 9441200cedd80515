/*
 * Lyric effect that ignores the transforms and plays the skeleton's first animation so that it
 * ends when duration runs out. It reports completion at once, so the queue moves on without
 * waiting for the clip.
 */
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using Spine.Unity;
using UnityEngine;

public class LyricsEffectWaitAni : ILyricsEffect
{
    private SkeletonGraphic mWaitAni;
    private string mWaitAniName;

    public void StartRunning(float delay, float duration ,TweenCallback completion = null)
    {
        // A zero-length tween calls completion almost immediately.
        mWaitAni.transform.DOScale(1f, 0f).OnComplete(completion);
        mWaitAniName = mWaitAni.SkeletonData.animations.Items[0].name;
        // For example, a duration of 5 and a clip of 2 start the clip after 3.
        float waitAniDelay = duration - mWaitAni.SkeletonData.animations.Items[0].duration;
        mWaitAni.transform.DOScale(1f, waitAniDelay).OnComplete(PlayWaitAni);
    }

    private void PlayWaitAni()
    {
        mWaitAni.gameObject.SetActive(true);
        mWaitAni.AnimationState.SetAnimation(0, mWaitAniName, false);
    }

    public void SetRectTF(ref RectTransform tf, ref RectTransform wordTF)
    {
    }

    public void SetSpineAni(ref SkeletonGraphic waitAni)
    {
        mWaitAni = waitAni;
    }
}
