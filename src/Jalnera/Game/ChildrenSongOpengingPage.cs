/*
 * Popup that plays its Spine skeletons one after another as an opening sequence. Init records each
 * skeleton's original timeScale in Spends, freezes the skeleton, and sends the welcome clip as the
 * active audio list. Each OnOpen reactivates and refreezes every skeleton, then starts the chain
 * after one second. Each completed animation hides its skeleton and starts the next, stopping
 * after the last.
 */
using System.Collections;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    public class ChildrenSongOpengingPage : UIPage
    {
        public int index;
        public Spine.Unity.SkeletonGraphic[] skeletons;
        private float[] Spends;
        private List<AudioClip> mAudioClips;

        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        protected override void Init()
        {
            base.Init();
            var len = skeletons.Length;
            Spends = new float[len];
            for (int i = 0; i < len; i++)
            {
                Spends[i] = skeletons[i].timeScale;
                skeletons[i].timeScale = 0;
            }
            var clip = Singletons<AssetBundlesManager>.Instance.GetAsset<AudioClip>("en_game_ui/ui_children_song.ab",
                "ui_children_welcome");
            mAudioClips = new List<AudioClip> { clip };
            MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var("ActiveAudioList", mAudioClips), "SoundNotice", null, false);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            index = 0;
            for (int i = 0; i < skeletons.Length; i++)
            {
                skeletons[i].gameObject.SetActive(true);
                skeletons[i].timeScale = 0;
            }
            StartCoroutine(OnWaitTime(1, PlaySkeletonAnimation));
        }

        public void PlaySkeletonAnimation()
        {
            // Plays the skeleton's first animation once at its recorded speed; the Complete
            // handler chains to the next index.
            var aniName = skeletons[index].SkeletonData.animations.Items[0].name;
            skeletons[index].timeScale = Spends[index];
            skeletons[index].AnimationState.SetAnimation(0,aniName,false).Complete += AnimationComplete;
        }
        
        /// <summary>
        /// With three skeletons, index goes 0, 1, 2, then reaches 3 and the chain stops with every
        /// skeleton hidden.
        /// </summary>
        private void AnimationComplete(Spine.TrackEntry trackEntry)
        {
            skeletons[index].gameObject.SetActive(false);
            index++;
            if (index < skeletons.Length)
            {
                PlaySkeletonAnimation();
            }
        }

        /// <summary>
        /// Waits waitTime seconds of scaled time before calling the optional action.
        /// </summary>
        private IEnumerator OnWaitTime(float waitTime, UnityEngine.Events.UnityAction action = null)
        {
            yield return new WaitForSeconds(waitTime);
            action?.Invoke();
        }
    }
}
