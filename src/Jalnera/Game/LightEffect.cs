/*
 * Animates a light sprite and a surrounding circle sprite with DOTween. Enabling the object resets
 * both to zero scale and full transparency, then plays grow-and-fade-in sequences. Light pulses
 * the light's scale and replays the circle sequence. Each tween is built once with auto-kill off
 * and restarted on later calls.
 */
using DG.Tweening;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
	public class LightEffect : MonoBehaviour
	{
		public SpriteRenderer lightEffect;
		public SpriteRenderer lightCircle;
		public AnimationCurve lightEffectCurve;
		public AnimationCurve lightCircleCurve;
		private Sequence lightEffectSeq_init;
		private Sequence lightCircleSeq_init;
		private Tweener lightEffectTween;
		private Tweener lightCircleTween;

		public void OnEnable()
		{
			Init();
		}

		public void Init()
		{
			lightEffect.transform.localScale = Vector3.zero;
			lightCircle.transform.localScale = Vector3.zero;
			// Zero-duration fades set the alpha to 0 at once.
			lightEffect.DOFade(0, 0);
			lightCircle.DOFade(0, 0);

			//只播一次
			if (lightEffectSeq_init == null)
			{
				lightEffectSeq_init = DOTween.Sequence();
				lightEffectSeq_init.Append(lightEffect.DOFade(1, 0.2f));
				lightEffectSeq_init.Join(lightEffect.transform.DOScale(1, 0.5f).SetEase(lightEffectCurve));
				// With auto-kill off the sequence survives completion, so Restart can replay it.
				lightEffectSeq_init.SetAutoKill(false);
			}
			else
			{
				lightEffectSeq_init.Restart();
			}

			if (lightCircleSeq_init == null)
			{
				lightCircleSeq_init = DOTween.Sequence();
				// Yoyo with two loops fades the circle in over 0.3 s and back out over 0.3 s,
				// while the joined scale runs 0.5 s in parallel.
				lightCircleSeq_init.Append(lightCircle.DOFade(1, 0.3f).SetLoops(2, LoopType.Yoyo));
				lightCircleSeq_init.Join(lightCircle.transform.DOScale(1, 0.5f).SetEase(lightCircleCurve));
				lightCircleSeq_init.SetAutoKill(false);
			}
			else
			{
				lightCircleSeq_init.Restart();
			}
		}

		public void Light()
		{
			lightEffect.transform.localScale = Vector3.one;
			if (lightEffectTween == null)
			{
				// The scale goes from the unit scale set just above to 1.2 in 0.25 s, then back in
				// another 0.25 s.
				lightEffectTween = lightEffect.transform.DOScale(1.2f, 0.25f).SetLoops(2, LoopType.Yoyo).SetAutoKill(false);
			}
			else
			{
				lightEffectTween.Restart();
			}

			// Precondition: Init must already have run (OnEnable calls it), because the circle
			// sequence is only created there.
			lightCircleSeq_init.Restart();
		}
	}
}
