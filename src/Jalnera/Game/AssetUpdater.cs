/*
 * Queues asset-bundle update work on a SimpleLoader. Init creates the loader and the LoadInMemory
 * table, which maps a name to a flag. SetResInMemory and SetConfigInMemory mark names in that
 * table. Update then walks configABNames and after that ABNames, handing each name to the loader
 * together with its memory flag. Init must run before Update, which returns early while Loader is
 * null, and before the Set methods, which write into LoadInMemory.
 */
using System;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    [Serializable]
    public class AssetUpdater : IDispose
    {
        public SimpleLoader Loader { get; private set; }
        public KeyValueList<string, bool> LoadInMemory { get; private set; }

        public bool autoStartLoad;
        public string[] configABNames;
        public string[] ABNames;

        public void Dispose()
        {
            Utils.Reclaim(Loader);
            Utils.Reclaim(ref configABNames);
            Utils.Reclaim(ref ABNames);
            // A property cannot be passed by ref, so the table is copied into a local first; the
            // call can reassign only k, never the property.
            var k = LoadInMemory;
            Utils.Reclaim(ref k);
        }

        public void Init()
        {
            Loader = new SimpleLoader() { IsAutoRelease = true };
            LoadInMemory = new KeyValueList<string, bool>();
            int i = ABNames != null ? ABNames.Length : 0;
            int j = configABNames != null ? configABNames.Length : 0;
            // Capacity is reserved for every name from both arrays, e.g. 3 AB names and 2 config
            // names give 5 slots in each of Keys and Values.
            int k = i + j;
            LoadInMemory.Keys.Capacity = k;
            LoadInMemory.Values.Capacity = k;
        }

        public void Update()
        {
            if (Loader == null) return;
            var mAssetsLoaderTemp = Loader;
            var abName = string.Empty;
            CheckConfigABNames(ref abName, ref mAssetsLoaderTemp);
            CheckABNames(ref abName, ref mAssetsLoaderTemp);
        }

        // Check and get action for some config
        private void CheckConfigABNames(ref string abName, ref SimpleLoader simpleLoader)
        {
            bool isLast, willAutoRun, willUpdateMemory;
            bool isResEmpty = (this.ABNames != null ? this.ABNames.Length : 0) == 0;
            // Config entries may auto-start the loader only when there are no AB names; otherwise
            // that flag goes to the last AB name in CheckABNames. With autoStartLoad true, configs
            // [a, b] and ABNames [c], only c gets true; with ABNames empty, b gets it.
            bool willAutoStartLoader = autoStartLoad && isResEmpty;
            for (int i = this.configABNames != null ? this.configABNames.Length : 0, n = 0; n < i; n++)
            {
                abName = configABNames[n];
                isLast = n == i - 1;
                willAutoRun = willAutoStartLoader && isLast;
                willUpdateMemory = LoadInMemory[abName];
                simpleLoader.AddConfigUpdate(
                    abName.TailWithDotAB(),
                    abName.SplitToResVersionName(),
                    willAutoRun,
                    willUpdateMemory
                );
            }
        }
        private void CheckABNames(ref string abName, ref SimpleLoader simpleLoader)
        {
            {
                bool ableToRun, isLast, inMemory;
                var abNamesCount = this.ABNames != null ? this.ABNames.Length : 0;
                for (int i = 0; i < abNamesCount; i++)
                {
                    abName = this.ABNames[i];
                    isLast = i == abNamesCount - 1;
                    ableToRun = autoStartLoad && isLast;
                    inMemory = LoadInMemory[abName];
                    simpleLoader.AddABUpdate(
                        abName.TailWithDotAB(),
                        abName.SplitToResVersionName(),
                        ableToRun,
                        inMemory //需要驻留内存
        );
                }
            }
        }
        public void SetResInMemory()
        {
            // ABNames must be non-null here, since its Length is read without the null check that
            // Init and Update use.
            var j = ABNames.Length;
            for (var i = 0; i < j; i++) LoadInMemory[ABNames[i]] = true;
        }
        public void SetConfigInMemory()
        {
            var j = configABNames.Length;
            for (var i = 0; i < j; i++) LoadInMemory[configABNames[i]] = true;
        }
    }
}
