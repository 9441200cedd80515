/*
 * Links the phases of one game into a chain driven by two UnityEvents per phase. InitGamePhase
 * wires PhaseStart so that it sets IsRunning and calls OnPhaseStart, and wires PhaseFinish so that
 * it fires the next phase's PhaseStart. Next then clears IsRunning, calls OnPhaseFinish and fires
 * PhaseFinish, so the end of one phase starts the next one with the same parameter. Before
 * InitGamePhase has run, PhaseBegin reaches no OnPhaseStart.
 */
using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏阶段
    /// <para>GameFoundation 按顺序把阶段串起来(InitGamePhase)；PhaseStart 触发 OnPhaseStart，</para>
    /// <para>Next 结束本阶段并把参数交给下一个阶段的 PhaseStart。</para>
    /// </summary>
    public class GamePhase : MonoBehaviour, IGamePhase
    {
        private readonly GamePhaseEvent m_PhaseStart = new GamePhaseEvent();
        private readonly GamePhaseEvent m_PhaseFinish = new GamePhaseEvent();
        /// <summary>
        /// Only stored here and exposed through Foundation.
        /// </summary>
        private GameFoundation mFoundation;
        private GamePhase mNextPhase;

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// 关联所属的游戏和前后阶段；可以重复调用，监听不会重复添加
        /// </summary>
        public void InitGamePhase(ref GameFoundation target, GamePhase next, GamePhase prev)
        {
            mFoundation = target;
            mNextPhase = next;
            m_PhaseStart.RemoveListener(StartPhase);
            m_PhaseStart.AddListener(StartPhase);
            m_PhaseFinish.RemoveListener(StartNextPhase);
            m_PhaseFinish.AddListener(StartNextPhase);
        }

        /// <summary>
        /// 由通知开始本阶段；通知本身是阶段参数时交给 OnPhaseStart
        /// </summary>
        public void PhaseBegin(INotice notice)
        {
            // A notice that is not a phase parameter arrives at OnPhaseStart as null.
            m_PhaseStart.Invoke(notice as IGamePhaseParam);
        }

        /// <summary>
        /// 回到开始前的状态（游戏结束的清理）
        /// </summary>
        public void ResetPhase(IGamePhaseParam param = null)
        {
            // param is not used; clearing IsRunning makes a later Next on this phase do nothing.
            IsRunning = false;
            Purge();
        }

        /// <summary>
        /// 结束本阶段，进入下一个阶段；param 为空时把通知作为参数传下去
        /// </summary>
        public void Next(IGamePhaseParam param = null, INotice notice = null)
        {
            // 本阶段没有在进行时（已经结束过）不再重复进入下一阶段
            if (!IsRunning)
            {
                return;
            }
            IsRunning = false;
            if (param == null)
            {
                // For example, Next(null, notice) passes notice on when it implements
                // IGamePhaseParam, and null otherwise.
                param = notice as IGamePhaseParam;
            }
            OnPhaseFinish(param);
            // Fires after OnPhaseFinish, so this phase finishes its own work before the next phase
            // starts.
            m_PhaseFinish.Invoke(param);
        }

        private void StartPhase(IGamePhaseParam param)
        {
            IsRunning = true;
            OnPhaseStart(param);
        }

        private void StartNextPhase(IGamePhaseParam param)
        {
            // On the last phase, with no next phase, the chain simply stops here.
            if (mNextPhase != null)
            {
                // Goes through the next phase's event, so any other listeners on that event run as
                // well.
                mNextPhase.PhaseStart.Invoke(param);
            }
        }

        /// <summary>
        /// 阶段开始
        /// </summary>
        protected virtual void OnPhaseStart(IGamePhaseParam param)
        {
        }

        /// <summary>
        /// 阶段结束（进入下一个阶段之前）
        /// </summary>
        protected virtual void OnPhaseFinish(IGamePhaseParam param)
        {
        }

        /// <summary>
        /// 游戏结束的清理，游戏销毁时调用；换关时不调用（各阶段在 OnPhaseStart 里准备新的一关）
        /// </summary>
        protected virtual void Purge()
        {
        }

        /// <summary>
        /// 阶段是否正在进行
        /// </summary>
        public bool IsRunning { get; private set; }

        public GamePhaseEvent PhaseStart
        {
            get { return m_PhaseStart; }
        }

        public GamePhaseEvent PhaseFinish
        {
            get { return m_PhaseFinish; }
        }

        public GameFoundation Foundation
        {
            get { return mFoundation; }
        }
    }
}
