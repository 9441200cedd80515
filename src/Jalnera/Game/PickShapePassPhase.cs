/*
 * Handles the moment a pick round is solved: it closes the guide, advances the ready phase to its
 * next level, plays the pass animations if there are any, and then decides where the game goes.
 * When the ready phase reports no next stage (-1), the game ends with the time committed and a
 * success animation, optionally after a passing event. Otherwise the time is committed as
 * unfinished and control goes back to the timeline. On return, a frame timer delays restarting the
 * ready phase. A single FramesTimer built from waitNextTime paces these delays and is reused
 * across starts until Purge drops it.
 */
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class PickShapePassPhase: GamePhase
    {
        public float waitNextTime;
        private AnimList m_AnimList;
        public UnityEvent passingEvent;
        private FramesTimer framesTimer;
        IReadyGamePhase mReadyGamePhase;
        private ReadyParam readyParam;
        
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            readyParam = param as ReadyParam;
            if(framesTimer == null)
            {
                framesTimer = new FramesTimer(waitNextTime, 1);
            }
            m_AnimList = null;
            if (Foundation != null)
            {
                Foundation.CloseGuide();
                if(mReadyGamePhase == null)
                {
                    mReadyGamePhase = Foundation.GetReadyGamePhase();
                }
                // NextLevel runs before CheckNextLevel reads StageNext, so the check sees the
                // advanced state.
                mReadyGamePhase.NextLevel();
                m_AnimList = mReadyGamePhase.PassAnimList;
                if (m_AnimList != null)
                {
                    m_AnimList.PlayAnims(CheckNextLevel);
                }
                else
                {
                    CheckNextLevel();
                }
            }
        }

        protected virtual void PassGame()
        {
            Foundation.CommitGameUsedTime(true);
            Foundation.IsCheckMistake = false;
            Foundation.PlaySuccessAnim();
        }

        protected virtual void CheckNextLevel()
        {
            if (mReadyGamePhase.StageNext == -1)
            {
                // Without a passing event the timer alone delays the ending; with one, JudgePass
                // chooses how the event fires.
                if (passingEvent == null && framesTimer != null)
                {
                    framesTimer.ResetTimer(true, PassGame);
                }
                else
                {
                    JudgePass();
                }
            }
            else
            {
                Foundation.CommitGameUsedTime(false);
                Foundation.BreakGameAndBackToTL(Continue, mReadyGamePhase.IsTest);
            }
        }

        private void JudgePass()
        {
            if (mReadyGamePhase.IsTest)
            {
                // In test mode the event fires at once and the ending follows after the timer.
                InvokePassingEvent();
                framesTimer.ResetTimer(true, PassGame);
            }
            else
            {
                // Outside test mode the passing event fires once, when the timeline hands the game
                // back.
                Foundation.BreakGameAndBackToTL(InvokePassingEvent, mReadyGamePhase.IsTest);
            }
        }

        private void InvokePassingEvent()
        {
            if (passingEvent != null)
            {
                passingEvent.Invoke();
            }
        }

        private void Continue()
        {
            if(framesTimer != null)
            {
                framesTimer.ResetTimer(true, Finish);
            }
            else
            {
                Finish();
            }
        }

        protected void WaitPass()
        {
            // Same split as CheckNextLevel's other branch, but in test mode the timeline is
            // skipped and only the timer delays Finish.
            if(!mReadyGamePhase.IsTest)
            {
                Foundation.BreakGameAndBackToTL(Continue, false);
            }
            else
            {
                framesTimer.ResetTimer(true, Finish);
            }
        }

        private void Finish()
        {
            if (mReadyGamePhase != null)
            {
                // Starts the ready phase again, with no parameter.
                mReadyGamePhase.PhaseStart.Invoke(null);
            }
        }

        protected override void OnPhaseFinish(IGamePhaseParam param)
        {
            base.OnPhaseFinish(param);
        }

        protected override void Purge()
        {
            base.Purge();
            framesTimer = null;
            passingEvent = null;
        }
    }
}
