/*
 * Notice that hands a SimpleLoader, with a load count and title, to the task container for
 * queuing; Revert clears only the loader reference, so a reused notice holds no loader.
 */
namespace Jalnera.Framework.Cores.Commands
{
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;
    using Jalnera.Framework.Loaders;

    public class SimpleLoaderTaskNotice : Notice, ISimpleLoaderTaskNotice
    {
        public SimpleLoader Loader { get; set; }
        public int LoadCount { get; set; }
        public string LoadTitle { get; set; }
        public override void Revert()
        {
            base.Revert();

            Loader                                              = null;
        }
    }
}
