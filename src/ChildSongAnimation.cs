/*
 * Tweens the object to a target position with a delay and an ease curve from
 * ChildSongAnimationCure, starting a tween whenever none is active.
 */
using DG.Tweening;
using UnityEngine;

public class ChildSongAnimation : MonoBehaviour
{
    public Vector3 vector;
    AnimationCurve animationCurve;
    public float duration, delay;
    Tween moveTween;

    private void Start()
    {
        // Relies on ChildSongAnimationCure.instance having been set in its Awake.
        animationCurve = ChildSongAnimationCure.instance.animationCurveOne;
    }
    public void OnAnimatorMove()
    {
        if (moveTween != null && moveTween.IsActive()) return;
        moveTween = transform.DOMove(vector, duration).SetDelay(delay).SetEase(animationCurve);
    }
}
