/*
 * Runs the opening page. It plays the "start" audio while the speaker Spine animation loops, then
 * lets the animation rest. After a delay it slides the speaker to gamePhase.labaOriginPos and
 * calls gamePhase.FuLe. A GameCancel before the start audio ends stops the sequence at that point.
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
    public class queStartPage : ChildrenTestNewQuestionInfoBase, IChildrenTestNewQueInfo
    {
        [Header("起始页")]
        public SkeletonAnimation laBaAni0;

        bool _gameOver;

        public void Init(string val)
        {

            PlaySound("start", true, () =>
            {
                // This is where GameCancel takes effect: if it has run, the animation reset, the
                // move and FuLe are all skipped.
                if (_gameOver) return;
                ControlLabaAni(false);
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    // A DOTween move that takes 0.5 seconds, run at the same moment FuLe is
                    // called.
                    laBaAni0.transform.DOMove(gamePhase.labaOriginPos.position, 0.5f);
                    gamePhase.FuLe();
                }));
            });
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

            // Setting track 0 replaces the current animation, so switching between looping and
            // resting never stacks animations.
            laBaAni0.state.SetAnimation(0, aniName, isLoop);
        }

        public void PlaySound(string s, bool showAni = false, Action callBack = null)
        {
            if (showAni)
                ControlLabaAni(true);
            gamePhase.Foundation.PlayGameAudio(s, callback: callBack);
        }

        public void PlayeQuestionSound(string s, Action call)
        {
            // Plays with the looping animation, lets it rest when the audio ends, and runs call
            // after the delay.
            PlaySound(s, true, () =>
            {
                ControlLabaAni(false);
                StartCoroutine(DoSthWaitSomeTime(1, call));
            });
        }

        public void GameCancel()
        {
            _gameOver = true;
        }
    }
}
