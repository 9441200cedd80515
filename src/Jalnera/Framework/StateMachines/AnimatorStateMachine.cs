/*
 * Builds a state machine and gives every state that implements IAnimatorState the supplied
 * Animator, plus the Transform when one is passed. It then registers the machine with the shared
 * StateMachineManager. The base constructor runs first, so the wiring loop only sees the states
 * present once base(name) has returned.
 */
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.StateMachines
{
    public class AnimatorStateMachine : StateMachine
    {
        public AnimatorStateMachine(ref Animator target, int name, Transform animatorTF = null) : base(name)
        {
            Init(ref target, ref name, ref animatorTF);
        }


        void Init(ref Animator target, ref int name, ref Transform animatorTF)
        {
            InitAnimatorStateMachine(ref target, ref name, ref animatorTF);
            // Registration comes after wiring, so the manager receives a machine whose animator
            // states already hold the Animator.
            Singletons<StateMachineManager>.Instance.Register(this);
        }

        protected virtual void InitAnimatorStateMachine(ref Animator target, ref int name, ref Transform animatorTF)
        {
            {
                IState state = null;
                IAnimatorState animatorState = null;
                // num holds StateCount once for the whole loop; states that are not IAnimatorState
                // are skipped.
                for (int i = 0, num = StateCount; i < num; ++i)
                {
                    state = GetStateByIndex(i);
                    if (state is IAnimatorState)
                    {
                        animatorState = state as IAnimatorState;
                        animatorState.SetAnimator(ref target);
                        // A null animatorTF leaves each state's transform as it was.
                        if (null != animatorTF)
                        {
                            animatorState.SetTransform(ref animatorTF);
                        }
                    }
                }
            }
        }
    }
}
