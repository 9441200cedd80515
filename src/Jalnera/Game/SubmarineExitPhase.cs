/*
 * Plays the end of a round: the answer object rises to upPos, this round's window picture fades
 * in, and then the phase calls Next. All its state comes from SubmarineInitPhase, including
 * curAnswer, submarine, zhangyu and curPlayCount. If that phase is not found, nothing starts and
 * input stays closed. Round 1 first plays "kaimen". Round 3 plays "guanmen", leaves zhangyu on
 * "huiqi-lv", and moves the submarine to its exit position before moving on.
 */
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.Tools;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
	public class SubmarineExitPhase : GamePhase
	{
		SubmarineInitPhase mSubmarineInitPhase;
		SkeletonAnimation submarine;
		Transform correctAnswer;//出来的答案
		public Transform upPos;

		protected override void OnPhaseStart(IGamePhaseParam param)
		{
			base.OnPhaseStart(param);
			Singletons<Jalnera.Framework.Cores.Interacters.MouseInputer>.Instance.CloseInput();
			mSubmarineInitPhase = Foundation.GetPhase<SubmarineInitPhase>();
			if (mSubmarineInitPhase != null)
			{
				correctAnswer = mSubmarineInitPhase.curAnswer.transform;
				submarine = mSubmarineInitPhase.submarine.submarineAnim;

				OpenDoor();
			}
		}
		void OpenDoor()
		{
			// Only round 1 plays the door animation; later rounds go straight to AnswerUp.
			if (mSubmarineInitPhase.curPlayCount == 1)
			{
				Foundation.PlayGameAudio("game_5_s_boat_open");
				// When "kaimen" completes, AnswerEnter loops "stand2" and raises the answer.
				submarine.state.SetAnimation(0, "kaimen", false).Complete += AnswerEnter;
			}
			else
			{
				AnswerUp();
			}
		}
		void AnswerEnter(Spine.TrackEntry trackEntry)
		{
			submarine.state.Complete -= AnswerEnter;
			submarine.state.SetAnimation(0, "stand2", true);
			AnswerUp();
		}
		void AnswerUp()
		{
			// Round 3 leaves zhangyu on "huiqi-lv" after "shengli". Other rounds return it to
			// "stand" through ZhangyuIdle.
			if (mSubmarineInitPhase.curPlayCount == 3)
			{
				mSubmarineInitPhase.zhangyu.state.SetAnimation(0, "shengli", false).Complete += ChangeGreen;
			}
			else
			{
				mSubmarineInitPhase.zhangyu.state.SetAnimation(0, "shengli", false).Complete += mSubmarineInitPhase.ZhangyuIdle;
			}
			Foundation.PlayGameAudio("game_5_s_boat_engine_water");
			// The rise takes 2s. ShowAnswerPic runs alongside it, so the window picture starts
			// before the rise ends.
			correctAnswer.DOMove(upPos.position, 2f).OnComplete(ShowAnswer);
			StartCoroutine(ShowAnswerPic());
		}
		void ShowAnswer()
		{
			Foundation.PlayGameAudio("game_5_s_rock_star");
			if (mSubmarineInitPhase.curPlayCount == 3)
			{
				submarine.state.SetAnimation(0, "guanmen", false).Complete += SubmarineIdle;
			}

		}
		IEnumerator ShowAnswerPic()
		{
			// Timing: a 0.7s wait, then ShowWindowsPic's 0.5s delay and 1.5s fade, so
			// SubmarineExit runs about 2.7s after AnswerUp.
			yield return new WaitForSeconds(0.7f);
			mSubmarineInitPhase.ShowWindowPic(SubmarineExit);
			mSubmarineInitPhase.PlayCorrectWsClip();
		}

		void SubmarineIdle(Spine.TrackEntry trackEntry)
		{
			submarine.state.Complete -= SubmarineIdle;
			submarine.state.SetAnimation(0, "stand", true);
		}
		void SubmarineExit()
		{
			// In round 3 the answer object is hidden. The submarine waits 2.5s and then moves for
			// 1s, so Pass comes 3.5s after this point. Other rounds pass at once.
			if (mSubmarineInitPhase.curPlayCount == 3)
			{
				correctAnswer.gameObject.SetActive(false);
				Foundation.PlayGameAudio("game_5_s_rock_alarm");
				StartCoroutine(mSubmarineInitPhase.PlayAudio(0f, "game_5_s_boat_engine"));
				StartCoroutine(mSubmarineInitPhase.PlayAudio(0f, "game_5_s_boat_engine_alarm"));
				mSubmarineInitPhase.submarine.transform.DOMove(mSubmarineInitPhase.submarine_Exit_Pos.position, 1f).SetDelay(2.5f).OnComplete(Pass);
			}
			else
			{
				Pass();
			}

		}

		void ChangeGreen(Spine.TrackEntry trackEntry)
		{
			mSubmarineInitPhase.zhangyu.state.Complete -= ChangeGreen;
			mSubmarineInitPhase.zhangyu.state.SetAnimation(0, "huiqi-lv", true);
		}
		void Pass()
		{
			Next();
		}
	}
}
