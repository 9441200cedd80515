/*
 * Notice that pairs a caller-chosen notice name with an AssetsLoader. LoaderName falls back to an
 * empty string when no loader is held.
 */
using System.Runtime.CompilerServices;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;


namespace Jalnera.Framework.Cores.Notices
{
    public class AssetsLoaderNotice : Notice
    {
        public void Reinit(int name, AssetsLoader loader)
        {
            SetNoticeName(name);
            // The loader is only taken when none is held. A new loader is ignored until Purge has
            // cleared the old one, although the name is updated on every call.
            if (Loader == null)
                Loader = loader;
        }

        protected override void Purge()
        {
            base.Purge();
            Loader = null;
        }

        public string LoaderName
        {
            get
            {
                if (Loader == null)
                    return string.Empty;
                return Loader.Name;
            }
        }

        public AssetsLoader Loader { get; private set; }
    }
}
