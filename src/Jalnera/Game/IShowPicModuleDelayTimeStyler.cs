/*
 * Supplies one float value through GetShowPicModuleDelayTime.
 */
namespace Jalnera.Game
{
    public interface IShowPicModuleDelayTimeStyler
    {
        float GetShowPicModuleDelayTime();
    }
}
