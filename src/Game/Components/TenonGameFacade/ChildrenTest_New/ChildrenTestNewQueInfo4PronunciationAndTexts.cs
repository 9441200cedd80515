/*
 * Shows a text prompt and plays its word audio while a speaker Spine animation loops, then lets
 * the animation rest when the sound ends. The first Init waits, plays the "listen2" prompt, waits
 * again and then plays the word. Later Init calls on the same instance only replay the word. Every
 * callback checks _gameOver, which GameCancel sets, so a cancelled question never turns
 * gamePhase.canClick back on.
 */
using DG.Tweening;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using Spine.Unity;

namespace Game.Components.TenonGameFacade.ChildrenTest_New
{
    public class ChildrenTestNewQueInfo4PronunciationAndTexts : ChildrenTestNewQuestionInfoBase, IChildrenTestNewQueInfo
    {
        [Header("发音+文字")]
        public TextMesh questionText2;

        public SkeletonAnimation laBaAni2;

        /// <summary>
        /// Becomes true on the first Init, so the spoken prompt plays only once per instance.
        /// </summary>
        bool playedTipSound;

        bool _gameOver;

        public void Init(string val)
        {
            // val must hold the text, a ';' and then an audio clip name. For example, "cat;que1"
            // shows "cat" and plays que1. If there is no ';', the [1] index throws.
            var val1 = val.Split(';')[0];
            var val2 = val.Split(';')[1];

            questionText2.text = val1;

            gamePhase.Foundation.AddAudioClipToList(ResPhase.GetAudioClip(val2));
            // The clip name is kept on gamePhase so that this and later replays can play it by
            // name.
            gamePhase.curreSoundName = ResPhase.GetAudioClip(val2).name;

            if (!playedTipSound)
            {
                playedTipSound = true;
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    if (_gameOver) return;
                    PlayeQuestionSound("listen2", () =>
                    {
                        if (_gameOver) return;
                        // The word plays with the looping speaker animation. Input opens only
                        // after it finishes, and the animation is then reset.
                        PlaySound(gamePhase.curreSoundName, true, () =>
                        {
                            if (_gameOver) return;
                            gamePhase.canClick = true;
                            ControlLabaAni(false);
                        });
                    });
                }));
            }
            else
            {
                PlaySound(gamePhase.curreSoundName, true, () =>
                {
                    if (_gameOver) return;
                    gamePhase.canClick = true;
                    ControlLabaAni(false);
                });
            }
        }


        public void ControlLabaAni(bool open)
        {
            string aniName;
            bool isLoop;
            if (open)
            {
                aniName = "laba_kuosan";
                isLoop = true;
            }
            else
            {
                aniName = "laba_zhengchang";
                isLoop = false;
            }

            // Setting track 0 replaces whatever was playing there, so the looping and resting
            // animations never stack.
            laBaAni2.state.SetAnimation(0, aniName, isLoop);
        }

        public void PlaySound(string s, bool showAni = false, Action callBack = null)
        {
            if (showAni)
                ControlLabaAni(true);
            gamePhase.Foundation.PlayGameAudio(s, callback: callBack);
        }

        public void PlayeQuestionSound(string s, Action call)
        {
            PlaySound(s, true, () =>
            {
                if (_gameOver) return;
                ControlLabaAni(false);
                // The caller's continuation runs only after the prompt ends and the delay passes.
                StartCoroutine(DoSthWaitSomeTime(1, call));
            });
        }

        public void GameCancel()
        {
            _gameOver = true;
        }
    }
}
