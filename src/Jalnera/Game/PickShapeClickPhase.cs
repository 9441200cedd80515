/*
 * Runs the picking step of a shape game, in which the player clicks objects and each correct
 * object counts once until all have been found. On start it reads the current level's answer list
 * from the ready phase and takes the correct answer objects as a working list. It also hooks press
 * and release callbacks onto the shared mouse input singleton, which Update polls each frame.
 * Presses and releases go through the same judgement and feed OnPick, which records a hit or a
 * miss. Once the working list is empty, OnPick disposes the input and hands the ready parameters
 * to the next phase.
 */
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using UnityEngine;
using System.Collections.Generic;

namespace Jalnera.Game
{
    public class PickShapeClickPhase: GamePhase
    {
        public LayerMask layerMask;
        protected ClickResult m_ClickResult;
        protected PickAnswerList m_AnswerList;
        /// <summary>
        /// Correct objects not yet picked; each successful pick removes one, so an empty list means
        /// the level is solved and a repeat click on an object already found is judged a mistake.
        /// </summary>
        protected List<GameObject> m_Answers;
        /// <summary>
        /// Object judged by the latest press, kept so that its own release can be skipped.
        /// </summary>
        protected GameObject m_CurPickObj;
        protected MouseInputer mouseInputer;
        protected ReadyParam readyParam;
        protected IReadyGamePhase readyGamePhase;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            readyGamePhase = Foundation.GetReadyGamePhase();
            readyParam = readyGamePhase.ReadyParam;
            if (readyParam != null)
            {
                LevelComponent lc = readyParam.levelParam;
                if (lc != null && lc.answer != null)
                {
                    m_AnswerList = lc.answer as PickAnswerList;
                }
            }
            m_Answers = m_AnswerList.GetAnswerObjs(AnswerType.Correct);
            mouseInputer = Singletons<MouseInputer>.Instance;
            mouseInputer.Init(true, 5, layerMask);
            mouseInputer.onClickObjDown = OnClickDown;
            mouseInputer.onClickObjUp = OnClickUp;
        }
        protected virtual void OnClickDown(InputData arg0)
        {
            // The click sound plays even when the press hits no object.
            Foundation.PlayGameAudio("game_01_click");
            Transform tf = arg0.target;
            if (tf == null) return;
            m_CurPickObj = tf.gameObject;
            if (m_Answers.Contains(m_CurPickObj))
            {
                Debug.Log("DOWN");
                m_Answers.Remove(m_CurPickObj);
                if (m_Answers.Count == 0)
                {
                    OnPick(tf, true, true);
                }
                else
                {
                    OnPick(tf, true, false);
                }
            }
            else
            {
                OnPick(tf, false, false);
            }
        }
        protected virtual void OnClickUp(InputData arg0)
        {
            Foundation.PlayGameAudio("game_01_click");
            Transform tf = arg0.target;
            if (tf == null) return;
            // The release of a press that OnClickDown has judged on this object is not judged
            // again; the mark lasts only until this release.
            if (tf.gameObject == m_CurPickObj)
            {
                m_CurPickObj = null;
                return;
            }
            // A release over a different object than the one pressed is judged on its own, so a
            // drag from one shape onto another counts as a pick of the second.
            m_CurPickObj = tf.gameObject;
            if (m_Answers.Contains(m_CurPickObj))
            {
                Debug.Log("UP");
                m_Answers.Remove(m_CurPickObj);
                if (m_Answers.Count == 0)
                {
                    OnPick(tf, true, true);
                }
                else
                {
                    OnPick(tf, true, false);
                }
            }
            else
            {
                OnPick(tf, false, false);
            }
            m_CurPickObj = null;
        }

        protected virtual void OnPick(Transform tf, bool isCorrect, bool isPass)
        {
            // The per-object result is looked up before the outcome handlers use it and cleared
            // afterwards, so it lives for a single pick only.
            m_ClickResult = m_AnswerList.GetAnswerResultFromObj(tf.gameObject);
            if (isCorrect)
            {
                PickCorrect(tf);
            }
            else
            {
                PickMistake(tf);
            }
            if (isPass)
            {
                // Pass runs only after the last correct pick has already been scored.
                Pass();
            }
            m_ClickResult = null;
        }

        protected virtual void PickCorrect(Transform tf)
        {
            if (m_ClickResult != null)
            {
                m_ClickResult.HitRight();
            }
            if (Foundation != null && Foundation.IsCheckMistake)
            {
                Foundation.DataCorrect++;
            }
            // Disabled colliders are skipped by Unity physics, so a found object with its
            // colliders off no longer catches hits.
            if (isCloseCollider)
            {
                CollidersEnable(tf.gameObject, false);
            }
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_GUIDE_CLOSE, false);
        }

        protected virtual void PickMistake(Transform arg0)
        {
            if (m_ClickResult != null)
            {
                m_ClickResult.HitError();
            }
            if (Foundation != null && Foundation.IsCheckMistake)
            {
                Foundation.DataMistake++;
            }
        }
        protected virtual void Pass()
        {
            // Input is released before moving on so no further clicks reach this phase; readyParam
            // becomes the next phase's parameter.
            mouseInputer.Dispose();
            Next(readyParam);
        }

        protected bool isCloseCollider = true;
        public void CollidersEnable(GameObject _obj, bool isOpen)
        {
            Collider[] componment = _obj.GetComponents<Collider>();
            for (int i = 0, count = componment.Length; i < count; i ++)
            {
                componment[i].enabled = isOpen;
            }
        }

        /// <summary>
        /// Polls the shared input each frame; before OnPhaseStart there is nothing to poll.
        /// </summary>
        public void Update()
        {
            if(mouseInputer != null)
            {
                mouseInputer.CheckInteracting();
            }
        }

        protected override void Purge()
        {
            base.Purge();
            m_ClickResult = null;
            Utils.Reclaim(ref m_Answers, true);
            m_AnswerList = null;
            if (mouseInputer != null)
            {
                mouseInputer.Dispose();
            }
        }
    }
}
