/*
 * Registers itself as the network error listener through a notice on construction. On Dispose, it
 * clears its callbacks and sends a notice to reset the listener.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Interfaces;

    public class NetStateCustomized : NetStateCallbacker, INetStateCustomized
    {
        public NetStateCustomized()
        {
            ResetNetErrorListener();
        }

        public void ResetNetErrorListener()
        {
            "SetNetErrorListener".Var<INetStateCallbacker>(this).VarEnd<INotice>("Notice");
        }

        public override void Dispose()
        {
            base.Dispose();
            "ResetNetErrorListener".VarEnd<INotice>("Notice");
        }
    }
}
