/*
 * Drives the submarine's visuals. The two cab-word sprites and one of three window sprites fade in
 * with DOTween, and the Spine skeleton switches between "stand", "kaimen" and "guanmen". The door
 * animations play once and hand back to a looping "stand" through a one-shot Complete handler.
 */
using DG.Tweening;
using Jalnera;
using Jalnera.Framework.Tools;
using Jalnera.Framework;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
	public class Submarine : MonoBehaviour
	{
		public SkeletonAnimation submarineAnim;
		public SpriteRenderer cab_word_1;
		public SpriteRenderer cab_word_2;
		public SpriteRenderer windows_1;
		public SpriteRenderer windows_2;
		public SpriteRenderer windows_3;

		void Start()
		{

		}

		public void CabWordShow(Sprite c, Sprite l, TweenCallback _action)
		{
			cab_word_1.sprite = c;
			cab_word_2.sprite = l;
			cab_word_1.DOFade(1, 0.5f);
			cab_word_2.DOFade(1, 0.5f).OnComplete(_action);
		}

		public void ShowWindowsPic(int index, Sprite _curPic, TweenCallback _action)
		{
			SpriteRenderer _curWindow = null;
			// Only 1, 2 and 3 select a window. SubmarineInitPhase passes curPlayCount here, so
			// round 2 fills windows_2.
			switch (index)
			{
				case 1:
					_curWindow = windows_1;
					break;
				case 2:
					_curWindow = windows_2;
					break;
				case 3:
					_curWindow = windows_3;
					break;
			}
			_curWindow.sprite = _curPic;
			// With the 0.5s delay, the fade ends and _action runs 2s after the call.
			_curWindow.DOFade(1, 1.5f).SetDelay(0.5f).OnComplete(_action);
		}

		public void Idle()
		{
			submarineAnim.state.SetAnimation(0, "stand", true);
		}

		public void OpenDoor()
		{
			submarineAnim.state.SetAnimation(0, "kaimen", false);
			// state.Complete fires for any completed entry. SetIdleState removes itself first, so
			// a later animation's completion does not re-run it.
			submarineAnim.state.Complete += SetIdleState;
		}

		public void CloseDoor()
		{
			submarineAnim.state.SetAnimation(0, "guanmen", false);
			submarineAnim.state.Complete += SetIdleState;
		}

		void SetIdleState(Spine.TrackEntry trackEntry)
		{
			submarineAnim.state.Complete -= SetIdleState;
			Idle();
		}




	}
}
