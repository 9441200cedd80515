/*
 * Drives the picture-book card's tweens; PicbookItem owns it as a serialized field. Init caches
 * the background RectTransform. If that is missing, PlayClickAnimation skips the motion and calls
 * back at once, and PlayResetAnimation does nothing. PlayClickAnimation moves the background
 * scale, star and book positions and image scale to their "enter" values over duration, and fades
 * the ring in. The ring tween's completion fires the stored callback once. PlayResetAnimation
 * tweens the same parts back to their "origin" values over mTimeWink, then restores the background
 * image to full opacity.
 */
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PicbookItemAnimation : IDispose
{
    public float duration;
    public float hideBgTrasDuration;
    /// <summary>
    /// Length in seconds of every reset tween and of the final fade back.
    /// </summary>
    private readonly float mTimeWink = 0.1f;

    public RectTransform m_WhiteBgTrans;
    public RectTransform m_StarTrans;
    public RectTransform m_ImgTrans;
    public Image m_ImgTransBg;

    public Image m_ImgHuan;
    public Image m_BgWhite;

    public Vector3 m_BgEnterScale;
    public Vector3 m_BgOriginScale;
    public Vector2 m_BookEnterPos;
    public Vector2 m_BookOriginPos;
    public Vector2 m_StarEnterPos;
    public Vector2 m_StarOriginPos;
    public Vector2 m_ImgEnterScale;
    public Vector2 m_ImgOriginScale;

    private RectTransform mBgTrans;

    /// <summary>
    /// Kept so AfterClickAnimationPlayed can fire it after the ring tween and then clear it.
    /// </summary>
    private TweenCallback mOnClickAnimationPlayed;

    public void Init() {
        mBgTrans = m_ImgTransBg.rectTransform;
    }
    public void Dispose()
    {
        mBgTrans = null;
        m_WhiteBgTrans = null;
        m_StarTrans = null;
        m_ImgTrans = null;
        m_ImgHuan = null;
        m_BgWhite = null;
    }

    public void PlayClickAnimation(TweenCallback action)
    {
        Singletons<Tester>.Instance.Log(-1, mBgTrans == null, "m_BgTrans is null");
        Singletons<Tester>.Instance.Log(-1, m_BgWhite == null, "m_BgWhite is null");
        Singletons<Tester>.Instance.Log(-1, m_StarTrans == null, "m_StarTrans is null");
        Singletons<Tester>.Instance.Log(-1, m_ImgTrans == null, "m_ImgTrans is null");
        Singletons<Tester>.Instance.Log(-1, m_ImgTrans == null, "m_ImgTrans is null");
        Singletons<Tester>.Instance.Log(-1, m_ImgHuan == null, "m_ImgHuan is null");
        Singletons<Tester>.Instance.Log(-1, action == null, "PlayClickAnimationFinishCallBack is null");
        // If any needed reference is missing, the callback still runs at once, so the caller's
        // flow goes on without the animation.
        if (mBgTrans == null || m_BgWhite == null
            || m_StarTrans == null || m_ImgTrans == null || m_ImgHuan == null)
        {
            if (action != null)
                action();
            return;
        }
        mOnClickAnimationPlayed = action;
        mBgTrans.DOScale(m_BgEnterScale, duration);
        // The white background turns transparent instantly, not through a tween.
        m_BgWhite.color = Color.white.ApplyAlpha(0);
        m_StarTrans.DOLocalMove(m_StarEnterPos, duration);
        m_ImgTrans.DOLocalMove(m_BookEnterPos, duration);
        m_ImgTrans.DOScale(m_ImgEnterScale, duration);
        // Only the ring tween carries completion. Every click tween shares duration, so the
        // callback fires when all have ended.
        m_ImgHuan.DOColor(Color.white, duration).OnComplete(AfterClickAnimationPlayed);
    }
    /// <summary>
    /// Clears the callback after calling it, so a later completion does not repeat it.
    /// </summary>
    private void AfterClickAnimationPlayed()
    {
        if (mOnClickAnimationPlayed != null)
            mOnClickAnimationPlayed();
        mOnClickAnimationPlayed = null;
    }
    private void HideBgTrans()
    {
        TweenUtils.FadeTo(m_ImgTransBg, 0.4f, hideBgTrasDuration, EaseType.Linear).
            SetOnComplete(AfterClickAnimationPlayed)
            ;
    }
    private void ResetBgTrans()
    {
        TweenUtils.FadeTo(m_ImgTransBg, 1f, mTimeWink, EaseType.Linear)
            ;
    }
    public void PlayResetAnimation()
    {
        // Unlike the click animation, there is no callback here, so a missing reference just skips
        // the reset.
        if (mBgTrans == null || m_BgWhite == null
            || m_StarTrans == null || m_ImgTrans == null || m_ImgHuan == null)
        {
            return;
        }
        mBgTrans.DOScale(m_BgOriginScale, mTimeWink)
            ;
        m_BgWhite.color = Color.white;
        m_StarTrans.DOLocalMove(m_StarOriginPos, mTimeWink)
            ;
        m_ImgTrans.DOLocalMove(m_BookOriginPos, mTimeWink)
            ;

        m_ImgTrans.DOScale(m_ImgOriginScale, mTimeWink)
            ;
        // The background fade back to full opacity is chained to the end of the ring fade-out.
        m_ImgHuan.DOColor(Color.white.ApplyAlpha(0), mTimeWink).onComplete = () =>
        {
            ResetBgTrans();
        };
    }
}
