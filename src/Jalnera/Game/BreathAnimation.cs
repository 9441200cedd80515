/*
 * Makes the object pulse: on Start it tweens the scale to m_ScaleRatio over m_Time seconds and
 * back, looping forever with linear easing, and kills that tween when the object is destroyed.
 */
using UnityEngine;
using DG.Tweening;

namespace Jalnera.Game
{
    /// <summary>
    /// 呼吸动画
    /// </summary>
    public sealed class BreathAnimation : MonoBehaviour
    {
        [SerializeField]
        private float m_ScaleRatio = 0.9f;
        [SerializeField]
        private float m_Time = 0.7f;

        private Transform mRectTransform;

        private void Start()
        {
            mRectTransform = transform as RectTransform;
            mRectTransform.DOScale(m_ScaleRatio, m_Time).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        }

        private void OnDestroy()
        {
            mRectTransform.DOKill();
        }
    }
}
