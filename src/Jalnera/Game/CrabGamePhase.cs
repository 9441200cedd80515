/*
 * Handles clicks while cards are being picked, using the cards, pick rules and hint held by the
 * init phase in crabInitPhase. A click on a remaining answer card asks the init phase whether that
 * card may be picked. An allowed pick removes the card from m_Answers, reports it through
 * PickCrab, and shrinks the card away while input is closed; Close reopens input afterwards. A
 * wrong click plays the error sound, and once three wrong clicks have piled up the hint plays
 * again. Once Pass runs, it waits one second, shrinks every card, then hides the group, restores
 * each card's pose and moves on.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Data;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System.Collections;
using Jalnera.Game;
using UnityEngine;

namespace Jalnera.Game
{
    public class CrabGamePhase : PickShapeClickPhase
    {
        /// <summary>
        /// Looked up again at every phase start; supplies the card list, the pick rule, PickCrab
        /// and the hint.
        /// </summary>
        KnockToothInitPhase crabInitPhase;
        int errorCount;
        bool isPass;
        /// <summary>
        /// Guards DestroyFrogcard so the group is hidden and Next is called once per run of this
        /// phase.
        /// </summary>
        bool isDestroy;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            // Removes any click-up handler so only OnClickDown reacts to picks in this phase.
            mouseInputer.onClickObjUp = null;
            this.isPass = false;
            errorCount = 0;
            isDestroy = false;
            crabInitPhase = Foundation.GetGamePhase<KnockToothInitPhase>();
            isCloseCollider = false;
        }

        protected override void OnClickDown(InputData arg0)
        {
            var hit = arg0.target;
            if (hit == null)
            {
                return;
            }

            // Kept so Close can hide this card once its shrink tween ends.
            m_CurPickObj = hit.gameObject;
            if (m_Answers.Contains(m_CurPickObj))
            {
                CrabCard fc = m_CurPickObj.GetComponent<CrabCard>();
                if(fc != null)
                {
                    // The init phase refuses cards of the second target while the first target is
                    // still being collected. A refused card counts as a wrong pick but stays in
                    // m_Answers, so it can still be picked later.
                    if (crabInitPhase.JudgeCardIsCanPick(fc))
                    {
                        crabInitPhase.PickCrab();
                        m_Answers.Remove(m_CurPickObj);
                        // The isPass argument is true only when this pick emptied the answer list.
                        if (m_Answers.Count == 0)
                        {
                            OnPick(hit, true, true);
                        }
                        else
                        {
                            OnPick(hit, true, false);
                        }
                    }
                    else
                    {
                        OnPick(hit, false, false);
                    }
                }
                
            }
            else if (arg0.target.name != "hint")
            {
                // Any object that is not an answer and is not named hint counts as a wrong pick. A
                // click on an answer object that has no CrabCard does nothing.
                OnPick(hit, false, false);
            }

            // A click on the hint object replays the hint without a penalty. PlayHint(false)
            // passes no completion callback, so this does not reopen input.
            if(arg0.target.name == "hint")
            {
                crabInitPhase.PlayHint(false);
            }
        }

        protected override void OnPick(UnityEngine.Transform tf, bool isCorrect, bool isPass)
        {
            base.OnPick(tf, isCorrect, isPass);

            //点击缩小效果
            if (tf == null)
                return;

            CrabCard fc = tf.GetComponent<CrabCard>();
            if(fc != null)
            {
                // A correct pick plays the card's word audio and a click sound, closes input, and
                // shrinks the card to zero over 0.3 s before Close hides it.
                if (isCorrect)
                {
                    Foundation.PlayGameAudio(fc.wordAudio.name);
                    Foundation.PlayGameAudio("game7_click");
                    mouseInputer.CloseInput();
                    tf.DOScale(0f, 0.3f).OnComplete(Close);
                }
                else
                {
                    errorCount++;
                    // ErrorHint is the completion callback of the word audio, so the error count
                    // is checked only after that sound ends.
                    Foundation.PlayGameAudio(fc.wordAudio.name, 0f, false, ErrorHint);
                    Foundation.PlayGameAudio("game_0_cards_wrong");
                }
            }
        }

        private void ErrorHint()
        {
            // Example: the third wrong pick leaves errorCount at 3, so the hint plays and the
            // count starts again from 0.
            if (errorCount >= 3)
            {
                crabInitPhase.PlayHint(false);
                errorCount = 0; 
            }
        }
        private void Close()
        {
            if(m_CurPickObj != null)
            {
                m_CurPickObj.SetActive(false);
            }
            
            // Input is reopened only while isPass is unset; after Pass it stays closed through the
            // ending.
            if(!isPass)
                mouseInputer.OpenInput();
        }
        protected override void Pass()
        {
            isPass = true;
            mouseInputer.CloseInput();
            // Input stays closed for the one-second wait and the shrink that follows.
            StartCoroutine(WaitEffectComplete());
        }

        IEnumerator WaitEffectComplete()
        {
            yield return new WaitForSeconds(1f);
            UnityEngine.Debug.Log("全部消失");
            // Every tween lasts 0.3 s, so the last card's tween, which carries the callback, ends
            // last. With an empty card list no tween gets the callback and DestroyFrogcard is not
            // reached.
            int max = crabInitPhase.CrabCards.Count;
            for (int i = 0; i < max; i++)
            {
                var tweener = crabInitPhase.CrabCards[i].transform.DOScale(0f, 0.3f);
                if(i == max - 1)
                {
                    tweener.OnComplete(DestroyFrogcard);
                }
            }
            
        }

        private void DestroyFrogcard()
        {
            if (!isDestroy)
            {
                // Hides the shared parent of the cards, then puts each card back in its recorded
                // pose and scale, which undoes the shrink for the next round.
                crabInitPhase.CrabCards[0].transform.parent.gameObject.SetActive(false);
                int max = crabInitPhase.CrabCards.Count;
                for (int i = 0; i < max; i++)
                {
                    crabInitPhase.CrabCards[i].SetTF();
                }
                Next(readyParam);
                isDestroy = true;
            }

        }
    }

}
