/*
 * Shows one of several question pictures, chosen by gamePhase.randomId. On the first Init it opens
 * input only after a delay, the spoken "look" prompt and a second delay. Later Init calls swap the
 * picture and open input at once. GameCancel sets _gameOver, and every pending callback checks it
 * before continuing.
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
    public class ChildrenTestNewQueInfo4RandomPic : ChildrenTestNewQuestionInfoBase, IChildrenTestNewQueInfo
    {
        [Header("随机图片")]
        public SpriteRenderer pic6;

        bool playedTipSound;

        bool _gameOver;

        public void Init(string val)
        {
            var vals = val.Split(';');
            // val is a ';'-separated list of sprite names. With "p1;p2;p3" and randomId 1, "p2" is
            // shown. randomId must be below the number of entries. An unknown name gives a null
            // sprite from ResPhase.GetSprite.
            pic6.sprite = ResPhase.GetSprite(vals[gamePhase.randomId]);
            if (!playedTipSound)
            {
                playedTipSound = true;
                StartCoroutine(DoSthWaitSomeTime(1, () =>
                {
                    if (_gameOver) return;
                    PlayeQuestionSound("look", () =>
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
            // _gameOver is checked both when the prompt ends and again after the delay, because a
            // cancel can come during either wait.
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
