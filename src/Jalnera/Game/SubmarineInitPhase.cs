/*
 * Sets up each round, 1 to 3, of the submarine word game. On round 1 it loads the word's resources
 * through gameSourceReader and splits every ws id into correct ones (from the current word's
 * entry) and mistake ones. Each round draws one unused correct id and two mistake ids at random
 * and puts them on the buttons, with one button chosen as correct. The picks go to
 * m_PickAnswerList, and the phase calls Next. SubmarineExitPhase reads curPlayCount, curAnswer,
 * submarine and zhangyu from here. Update replays button idle animations after 15s without a
 * click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
	public class SubmarineInitPhase : GamePhase
	{
		[SerializeField]
		GameSourceReader_5_Submarine gameSourceReader;
		[SerializeField]
		List<SubmarineRes> m_CurSubmarineRes;
		/// <summary>
		/// Filled only on round 1. Each round removes the id it uses, so three rounds need at least
		/// three correct ids.
		/// </summary>
		List<string> correctWsIds = new List<string>();
		/// <summary>
		/// Each round takes two mistake ids without putting them back, so three rounds use six
		/// distinct ones.
		/// </summary>
		List<string> mistakeWsIds = new List<string>();
		List<AudioClip> allClips = new List<AudioClip>();

		public Submarine submarine;
		public Transform button;
		public Transform submarine_Init_Pos;
		public Transform submarine_Stay_Pos;
		public Transform submarine_Exit_Pos;
		public Transform button_Init_Pos;
		public Transform button_Stay_Pos;
		public List<SubmarineButton> submarineButtons;
		Sprite m_Capital;
		Sprite m_Lowercase;


		[SerializeField]
		PickAnswerList m_PickAnswerList;
		public SkeletonAnimation zhangyu;

		string curWsId;
		string word;
		ReadyParam readyParam;
		IReadyGamePhase readyGamePhase;
		/// <summary>
		/// Taken from ReadyParam.curCount; this phase and SubmarineExitPhase both branch on the
		/// values 1, 2 and 3.
		/// </summary>
		public int curPlayCount;

		public SpriteRenderer curAnswer;
		AudioClip curWordClip;
		AudioClip curWsClip;
		List<string> curMistakeIds;
		SubmarineButton correctButton;
		/// <summary>
		/// Captured the first time ResetValue runs, then used to put curAnswer back at the start of
		/// later rounds.
		/// </summary>
		Vector3 answerInitPos;

		bool isStartButtonIdle = false;
		/// <summary>
		/// Counts idle seconds while isStartButtonIdle is on. Update zeroes it on any left-click.
		/// </summary>
		float f;

		protected override void OnPhaseStart(IGamePhaseParam param)
		{
			
			base.OnPhaseStart(param);
			// Expects a ReadyParam, whose curCount selects the round.
			readyParam = param as ReadyParam;
			readyGamePhase = Foundation.GetReadyGamePhase();
			curPlayCount = readyParam.curCount;

			// Rounds 1 and 2 set StageNext to 0 and round 3 sets it to -1; any other count leaves
			// it as it was.
			switch (curPlayCount)
			{
				case 1:
					if (!Foundation.curClientConfig.isSimulateWord)
					{
						// On a non-simulated round 1, entry waits for the resources-loaded notice.
						// GameStart unregisters itself, so it runs once.
						Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
					}
					readyGamePhase.StageNext = 0;
					break;
				case 2:
					readyGamePhase.StageNext = 0;
					break;
				case 3:
					readyGamePhase.StageNext = -1;
					break;
			}
			ResetValue();
			// The first key of curPlayWordTrueIdList, as a string, is the word for every round.
			word = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
			GetRes();
			// In simulate mode, and in rounds 2 and 3, the submarine enters at once.
			if (Foundation.curClientConfig.isSimulateWord || curPlayCount != 1)
			{
				SubmarineEnter();
			}
		}

		void GameStart(ref INotice param)
		{
			Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
			SubmarineEnter();
		}

		void GetRes()
		{
			// Runs only on round 1, so m_CurSubmarineRes and both id lists carry over to later
			// rounds.
			if (gameSourceReader != null && curPlayCount == 1)
			{
				gameSourceReader.WordID = word;
				gameSourceReader.Init();
				m_CurSubmarineRes = gameSourceReader.CurSubmarineRes;
				// The word clip comes from the first entry, whichever word it holds.
				curWordClip = m_CurSubmarineRes[0].wordClip;
				allClips.Add(curWordClip);
				for (int j = 0, L = m_CurSubmarineRes.Count; j < L; j++)
				{
					// The entry whose wordName equals word supplies the cab sprites, and its ws
					// ids become correct ones. Ws ids of every other entry become mistake ids. For
					// example, the word's entry with 3 ws and one other entry with 3 ws give 3
					// correct and 3 mistake ids. Every ws clip goes to allClips either way.
					if (word == m_CurSubmarineRes[j].wordName)
					{
						m_Capital = m_CurSubmarineRes[j].wordSprite_Capital;
						m_Lowercase = m_CurSubmarineRes[j].wordSprite_Lowercase;
					}
					for (int k = 0, N = m_CurSubmarineRes[j].submarineWsRes.Count; k < N; k++)
					{
						allClips.Add(m_CurSubmarineRes[j].submarineWsRes[k].wsClip);
						if (word == m_CurSubmarineRes[j].wordName)
						{
							correctWsIds.Add(m_CurSubmarineRes[j].submarineWsRes[k].wsName);
						}
						else
						{
							mistakeWsIds.Add(m_CurSubmarineRes[j].submarineWsRes[k].wsName);
						}
					}
				}
				Foundation.AddAudioClipToList(allClips);
			}
		}
		void SubmarineEnter()
		{
			// Round 1 plays zhangyu's "huiqi-hong" and starts both engine sounds. It then moves
			// the submarine to submarine_Stay_Pos over 2s before the buttons are filled. Later
			// rounds fill them at once.
			if (curPlayCount == 1)
			{
				ZhangyuFanying(ZhangyuIdle);
				StartCoroutine(PlayAudio(0f, "game_5_s_boat_engine"));
				StartCoroutine(PlayAudio(0f, "game_5_s_boat_engine_alarm"));
				submarine.transform.DOMove(submarine_Stay_Pos.position, 2.0f).OnComplete(ButtonEnter);
			}
			else
			{
				ButtonEnter();
			}


		}

		public void ZhangyuFanying(Spine.AnimationState.TrackEntryDelegate callback)
		{
			// Plays "huiqi-hong" once on track 0 and runs callback when that entry completes.
			zhangyu.state.SetAnimation(0, "huiqi-hong", false).Complete += callback;
		}
		/// <summary>
		/// Also used by SubmarineExitPhase to return zhangyu to "stand" after "shengli".
		/// </summary>
		public void ZhangyuIdle(Spine.TrackEntry trackEntry)
		{
			zhangyu.state.Complete -= ZhangyuIdle;
			zhangyu.state.SetAnimation(0, "stand", true);
		}
		void ButtonEnter()
		{
			// The word audio and cab word appear only on round 1; the cab-word callback only logs.
			if (curPlayCount == 1)
			{
				Foundation.PlayGameAudio(curWordClip.name);
				submarine.CabWordShow(m_Capital, m_Lowercase, () => { Debug.Log("单词显示"); });
			}
			RandomWsIDs();
			ButtonPicShow();
		}
		void ButtonPicShow()
		{
			EnterGame();
		}
		/// <summary>
		/// Draws the correct id and the correct button at random. It then gives the two mistake ids
		/// to the remaining buttons in list order. For example, with three buttons and index 1
		/// drawn, buttons 0 and 2 get curMistakeIds[0] and [1]. At most two buttons may be
		/// non-correct.
		/// </summary>
		void RandomWsIDs()
		{
			int i = UnityEngine.Random.Range(0, correctWsIds.Count);
			curWsId = correctWsIds[i];
			// Removing the drawn id keeps it out of later rounds.
			correctWsIds.Remove(curWsId);


			i = UnityEngine.Random.Range(0, submarineButtons.Count);
			correctButton = submarineButtons[i];
			// This relies on ResetValue having cleared isCorrect on every button first, so only
			// one button is marked.
			correctButton.isCorrect = true;

			Sprite _sprite = GetWsSpriteFromWsId(curWsId);
			curWsClip = GetWsAudioFromWsId(curWsId);
			correctButton.SetAnswerSprite(_sprite, curWsId, curWsClip);
			// curAnswer shows the same sprite; SubmarineExitPhase later raises it as the revealed
			// answer.
			curAnswer.sprite = _sprite;
			m_PickAnswerList.AddAnswer(curWsId, true, correctButton.gameObject);



			curMistakeIds = new List<string>();
			for (int j = 0; j < 2; j++)
			{
				i = UnityEngine.Random.Range(0, mistakeWsIds.Count);
				string _Id = mistakeWsIds[i];
				curMistakeIds.Add(_Id);
				mistakeWsIds.Remove(_Id);
			}
			int num = 0;
			for (int j = 0; j < submarineButtons.Count; j++)
			{
				if (submarineButtons[j].isCorrect == false)
				{
					Sprite _curSprite = GetWsSpriteFromWsId(curMistakeIds[num]);
					submarineButtons[j].SetAnswerSprite(_curSprite, curMistakeIds[num], GetWsAudioFromWsId(curMistakeIds[num]));
					m_PickAnswerList.AddAnswer(curMistakeIds[num], false, submarineButtons[j].gameObject);
					num++;
				}
			}
		}
		void EnterGame()
		{
			// Turns the answer colliders on and starts the idle count before moving to the next
			// phase.
			isStartButtonIdle = true;
			m_PickAnswerList.ChangeAnswerColliderState(true);
			Next();
		}
		Sprite GetWsSpriteFromWsId(string id)
		{
			// Searches every entry. If several ws share the id, the last match wins; an unknown id
			// returns null.
			Sprite _curAwnser = null;
			for (int i = 0, L = m_CurSubmarineRes.Count; i < L; i++)
			{
				for (int j = 0, N = m_CurSubmarineRes[i].submarineWsRes.Count; j < N; j++)
				{
					if (id == m_CurSubmarineRes[i].submarineWsRes[j].wsName)
					{
						_curAwnser = m_CurSubmarineRes[i].submarineWsRes[j].wsSprite;
					}
				}
			}
			return _curAwnser;
		}
		AudioClip GetWsAudioFromWsId(string id)
		{
			AudioClip _curAwnserClip = null;
			for (int i = 0, L = m_CurSubmarineRes.Count; i < L; i++)
			{
				for (int j = 0, N = m_CurSubmarineRes[i].submarineWsRes.Count; j < N; j++)
				{
					if (id == m_CurSubmarineRes[i].submarineWsRes[j].wsName)
					{
						_curAwnserClip = m_CurSubmarineRes[i].submarineWsRes[j].wsClip;
					}
				}
			}
			return _curAwnserClip;
		}
		public void ShowWindowPic(TweenCallback _action)
		{
			// curPlayCount selects windows_1 to windows_3, so each round fills its own window.
			submarine.ShowWindowsPic(curPlayCount, GetWsSpriteFromWsId(curWsId), _action);
		}

		/// <summary>
		/// Plays "stand" on the first three buttons, one second apart. isStartButtonIdle turns back
		/// on after the first second, so the 15s count resumes while the rest play.
		/// </summary>
		IEnumerator ButtonIdleAnim()
		{
			int i = 0;
			while (i < 3)
			{
				submarineButtons[i].ButtonIdleAnim();
				yield return new WaitForSeconds(1f);
				isStartButtonIdle = true;
				i++;
			}

		}

		void ResetValue()
		{
			// Vector3.zero means "not yet captured". A curAnswer placed exactly at the origin is
			// simply captured again each round.
			if (answerInitPos == Vector3.zero)
			{
				answerInitPos = curAnswer.transform.position;
			}
			else
			{
				curAnswer.transform.position = answerInitPos;
			}
			isStartButtonIdle = false;
			f = 0;
			for (int i = 0; i < submarineButtons.Count; i++)
			{
				submarineButtons[i].ResetButtonState();
			}
			// Buttons start each round at button_Stay_Pos.
			button.position = button_Stay_Pos.position;
			// Clears the previous round's answers before RandomWsIDs adds new ones.
			m_PickAnswerList.DeleteAll();
		}
		void Update()
		{
			// Left-clicks reset the count even while idle counting is off. For example, with
			// counting on, a click at 10s restarts from zero, and 15s without a click starts
			// ButtonIdleAnim.
			if (Input.GetMouseButtonDown(0))
			{
				f = 0;
			}
			if (isStartButtonIdle)
			{
				f += Time.deltaTime;
				if (f > 15f)
				{
					isStartButtonIdle = false;
					StartCoroutine(ButtonIdleAnim());
					f = 0;
				}
			}
		}
		public void PlayCorrectWsClip()
		{
			// curWsClip is the correct id's clip, set in RandomWsIDs.
			Foundation.PlayGameAudio(curWsClip.name);
		}
		/// <summary>
		/// Plays a named game audio after _t seconds. SubmarineExitPhase runs it on its own
		/// MonoBehaviour.
		/// </summary>
		public IEnumerator PlayAudio(float _t,string _n)
		{
			yield return new WaitForSeconds(_t);
			Foundation.PlayGameAudio(_n);
		}

	}
}
