/*
 * Game-level subclass of AssetsComponent that adds only an explicit parameterless constructor.
 */
using Jalnera.Framework.Tools;
using Jalnera.Framework.Components;

namespace Jalnera.Game
{
    public class GameAssetsComponent : AssetsComponent
    {
        public GameAssetsComponent() { }
    }
}
