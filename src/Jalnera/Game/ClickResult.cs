/*
 * Adds inspector-set events to hit handling: after the base handler runs, click fires for either
 * outcome, then error or right fires according to the result.
 */
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class ClickResult : HitGameObjectComponent
    {
        public UnityEvent right;
        public UnityEvent error;
        public UnityEvent click;

        public override void HitError()
        {
            base.HitError();

            if (click != null)
            {
                click.Invoke();
            }

            if (error != null)
            {
                error.Invoke();
            }
        }

        public override void HitRight()
        {
            base.HitRight();

            if (click != null)
            {
                click.Invoke();
            }

            if (right != null)
            {
                right.Invoke();
            }
        }
    }
}
