/*
 * One answer button holds an answer sprite, its word-sound clip and a Spine button animation.
 * SetAnswerSprite swaps the picture in three steps: it fades the old one out, sets the new sprite,
 * then fades it in with the default shader. Mouse input stays closed across that swap.
 * SubmarineInitPhase fills the buttons each round and clears them through ResetButtonState.
 */
using DG.Tweening;
using Jalnera;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
	public class SubmarineButton : MonoBehaviour
	{
		public string wordId;//单词Id或者图片Id
		public SpriteRenderer answer_Sprite;
		public AudioClip answer_Audio;//图片对应的单词读音

		public bool isCorrect;

		public  SkeletonAnimation button_Anim;



		Sprite curSprite;

		void Start()
		{

		}
		public void SetAnswerSprite(Sprite _answerSprite, string _wordId, AudioClip _answer_Audio)
		{
			// Input is reopened only in SetSprite, which runs after the 0.5s fade-out completes.
			Singletons<MouseInputer>.Instance.CloseInput();
			wordId = _wordId;
			answer_Audio = _answer_Audio;
			curSprite = _answerSprite;
			ShowAnswer(false, SetSprite);
		}



		void SetSprite()
		{
			answer_Sprite.sprite = curSprite;
			ShowAnswer(true, null);
			SpriteColor();
			Singletons<MouseInputer>.Instance.OpenInput();
		}

		public void ShowAnswer(bool isShow, TweenCallback callback = null)
		{
			// A true isShow fades to alpha 1 and a false one to 0, both over 0.5s. A callback, if
			// given, runs when the tween completes.
			float _a = 0;
			if (isShow)
			{
				_a = 1;
			}
			else
			{
				_a = 0;
			}
			Tweener _tweener = answer_Sprite.DOFade(_a, 0.5f);
			if (callback != null)
			{
				_tweener.OnComplete(callback);
			}
		}

		public void ButtonDown(bool iscorrcet)
		{
			if (iscorrcet)
			{
				button_Anim.state.SetAnimation(0, "tanqi", false);
			}
			else
			{
				button_Anim.state.SetAnimation(0, "cuowu", false);
			}
		}
		public void SpriteGray()
		{
			// Shader.Find only finds shaders included in the build. The swap applies to the
			// renderer's own material instance.
			answer_Sprite.material.shader = Shader.Find("Sprites/Gray");
		}
		public void SpriteColor()
		{
			answer_Sprite.material.shader = Shader.Find("Sprites/Default");
		}

		public void PlayCurAudio()
		{
			// Borrows a SoundNotice from the pool, plays the clip by its name, and returns the
			// notice at once.
			SoundNotice _soundNotice = Pooling<SoundNotice>.From();
			_soundNotice.PlayAudio(answer_Audio.name);
			Pooling<SoundNotice>.To(_soundNotice);
		}

		public void ButtonIdleAnim()
		{
			button_Anim.state.SetAnimation(0, "stand", false);
		}

		public void ResetButtonState()
		{
			// Leaves wordId, answer_Audio and the shown sprite in place; the next SetAnswerSprite
			// overwrites them.
			isCorrect = false;
			curSprite = null;
		}
	}
}
