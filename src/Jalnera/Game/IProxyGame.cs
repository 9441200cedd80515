/*
 * Game proxy that returns a ModelConfigBase for an int table proxy name.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IProxyGame : IProxy
    {
        ModelConfigBase GetTabelModel(int tabelProxyName);
    }
}
