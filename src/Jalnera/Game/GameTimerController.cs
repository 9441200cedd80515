/*
 * Exposes Consts.CONTROLLER_GAMETIMER as this controller's Name and defines nothing else.
 */
using Jalnera.Framework.Cores.Controllers;

namespace Jalnera.Game
{
    public class GameTimerController : Controller
    {
        public override int Name
        {
            get
            {
                return Consts.CONTROLLER_GAMETIMER;
            }
        }
    }
}
