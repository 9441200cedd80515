/*
 * Single-method hook that invokes a tween callback.
 */
namespace Jalnera.Game
{
    public interface ITweenCallbackInvoker
    {
        void InvokeTweenCallback();
    }
}
