/*
 * Empty controller base that GameDataController, GameDisplayController and NetController derive
 * from.
 */
using Jalnera.Framework.Cores.Controllers;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;


namespace Jalnera.Game
{
    public class GameController : Controller
    {
    }
}
