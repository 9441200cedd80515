/*
 * Exposes Consts.CONTROLLER_SUCCESS_ANIM as this controller's Name and defines nothing else.
 */
using Jalnera.Framework.Cores.Controllers;

namespace Jalnera.Game
{
    public class SuccessAnimController : Controller
    {
        public override int Name
        {
            get
            {
                return Consts.CONTROLLER_SUCCESS_ANIM;
            }
        }
    }
}
