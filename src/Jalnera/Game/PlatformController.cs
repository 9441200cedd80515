/*
 * Exposes Consts.CONTROLLER_PLATFORM as this controller's Name and defines nothing else.
 */
using Jalnera.Framework.Cores.Controllers;

namespace Jalnera.Game
{
    public class PlatformController : Controller
    {
        public override int Name
        {
            get
            {
                return Consts.CONTROLLER_PLATFORM;
            }
        }
    }
}
