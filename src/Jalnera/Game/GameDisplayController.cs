/*
 * Exposes Consts.CONTROLLER_GAME_DISPLAY as its Name and adds no other behavior.
 */
namespace Jalnera.Game
{
    public class GameDisplayController : GameController
    {
        public override int Name
        {
            get
            {
                return Consts.CONTROLLER_GAME_DISPLAY;
            }
        }
    }
}
