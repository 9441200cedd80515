/*
 * Exposes Consts.CONTROLLER_MISSION as this controller's Name and defines nothing else.
 */
using Jalnera.Framework.Cores.Controllers;

namespace Jalnera.Game
{
    public class MissionController : Controller
    {
        public override int Name
        {
            get
            {
                return Consts.CONTROLLER_MISSION;
            }
        }
    }
}
