/*
 * A base view process whose enter and exit hooks do nothing unless a subclass overrides them.
 * Dispose is not virtual and does nothing.
 */
using Jalnera.Applications.Interfaces;

namespace Jalnera.Game
{
    public class UISwapProcess : IViewProcess
    {
        public virtual void EnterView()
        {

        }

        public virtual void ExitView()
        {

        }

        public void Dispose()
        {

        }
    }
}
