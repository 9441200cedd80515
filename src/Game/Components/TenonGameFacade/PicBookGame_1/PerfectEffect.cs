/*
 * Shows a score pop-up: plays one Spine animation on track 0, shows the score text and, if asked,
 * a sound, and one second later plays a second animation and hides the text. Sounds use a
 * SoundNotice taken from the pool and returned after each play.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
	public class PerfectEffect : MonoBehaviour
	{
		public SkeletonAnimation ani;
		public TextMesh scoreTextMesh;

		public void ShowPerfectEffect(int score, bool playSound = false)
		{
			ani.state.ClearTrack(0);
			ani.state.SetAnimation(0, "xianshi", false);
			scoreTextMesh.gameObject.SetActive(true);
			scoreTextMesh.text = score.ToString();
			if (playSound)
			{
				PlaySound("perfect");
			}
			// Each call starts its own one-second timer.
			StartCoroutine(DoSthWaitSomeTime(1, () =>
			{
				ani.state.SetAnimation(0, "xiaoshi", false);
				scoreTextMesh.gameObject.SetActive(false);
			}));
		}
		public void PlaySound(string wordSoundName)
		{
			SoundNotice soundNotice = Pooling<SoundNotice>.From();
			soundNotice.PlayAudio(wordSoundName);
			Pooling<SoundNotice>.To(soundNotice);
		}

		protected IEnumerator DoSthWaitSomeTime(float time, Action func)
		{
			yield return new WaitForSeconds(time);
			func();
		}
	}
}
