/*
 * Shows a text-only question. On the first Init it plays the "read" prompt with a delay on each
 * side before enabling input. Later calls just set the text and enable input at once. GameCancel
 * stops any pending step from opening input.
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
    public class ChildrenTestNewQueInfo4Texts : ChildrenTestNewQuestionInfoBase, IChildrenTestNewQueInfo
    {
        [Header("文字")]
        public TextMesh questionText3;

        bool playedTipSound;

        bool _gameOver;

        public void Init(string val)
        {
            // The text goes back to the default anchor on every Init before the override below, so
            // a move made for an earlier question does not carry over.
            questionText3.transform.position = gamePhase.textOriginPos.position;
            // The text moves to bakePoint when answers are pictures or the current game is 30.
            if (gamePhase.answerType == ChildrenTestNewAnswerType.Pictures || gamePhase.curreGame == 30)
                questionText3.transform.position = gamePhase.bakePoint.position;
            // '#' in the data marks a line break, so "one#two" shows as two lines.
            questionText3.text = val.Replace("#", "\n");

            if (!playedTipSound)
            {
                playedTipSound = true;
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    if (_gameOver) return;
                    PlayeQuestionSound("read", () =>
                    {
                        if (_gameOver) return;


                            gamePhase.canClick = true;

                    });
                }));
            }
            else
                gamePhase.canClick = true;
        }

        public void ControlLabaAni(bool open)
        {
          
        }

        public void PlaySound(string s, bool showAni = false, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, callback: callBack);
        }

        public void PlayeQuestionSound(string s, Action call)
        {
            // Both the end of the prompt and the end of the delay check _gameOver, so a GameCancel
            // during either one keeps clicks disabled.
            PlaySound(s, false, () =>
            {
                if (_gameOver) return;
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    if (_gameOver) return;
                    call();
                }));
                    
            });
        }

        public void GameCancel()
        {
            _gameOver = true;
        }
    }
}
