/*
 * Shows a question made of text plus a picture. On the first Init it plays the "ask" prompt with a
 * delay on each side and then opens input. Later Init calls only update the text and sprite and
 * open input at once. _gameOver, set by GameCancel, is checked at each asynchronous step.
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
    public class ChildrenTestNewQueInfo4TextsAndPic : ChildrenTestNewQuestionInfoBase, IChildrenTestNewQueInfo
    {
        [Header("文字+图片")]
        public TextMesh questionText4;

        public SpriteRenderer pic4;

        /// <summary>
        /// Becomes true on the first Init, so the spoken prompt plays only once per instance.
        /// </summary>
        bool playedTipSound;

        bool _gameOver;

        public void Init(string val)
        {
            // val holds the text and a sprite name, split by ';'. For example, "Pick one#now;que7"
            // gives two text lines and sprite que7. Fewer than two parts makes the [1] index
            // throw.
            var val1 = val.Split(';')[0];
            var val2 = val.Split(';')[1];

            questionText4.text = val1.Replace("#", "\n");
            // GetSprite returns null for a name it does not hold, which leaves pic4 without a
            // sprite.
            pic4.sprite = ResPhase.GetSprite(val2);
            if (!playedTipSound)
            {
                playedTipSound = true;
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    if (_gameOver) return;
                    PlayeQuestionSound("ask", () =>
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
            // The continuation runs only if the question was not cancelled during the prompt or
            // during the delay after it.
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
