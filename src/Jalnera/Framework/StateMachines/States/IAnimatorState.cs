/*
 * Declares the setters through which a state driven by an animator receives its Animator and its
 * Transform.
 */
using UnityEngine;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.StateMachines.States
{
    /// <summary>
    /// 由动画器驱动的状态，AnimatorStateMachine创建时把动画器交给它。
    /// </summary>
    public interface IAnimatorState : IState
    {
        void SetAnimator(ref Animator target);

        void SetTransform(ref Transform target);
    }
}
