/*
 * Keeps loaded asset bundles in two name-keyed tables, one for ordinary assets and one for
 * configuration bundles, plus a table of system prefabs loaded from Resources together with a
 * component taken from each. Asset lookups first ask the AssetsComponent's simulated loader and
 * fall back to a loaded bundle only when that returns null. Config lookups follow the same order
 * and then parse the text as JSON. AddAB and AddABConfig store bundles and pass the name to
 * LoadedABNames.Change, while UnloadAB lowers that entry and unloads only once the name is gone
 * from it. Dispose unloads every bundle in both tables.
 */
namespace Jalnera.Framework.Managers
{
    public class AssetBundlesManager : Jalnera.Framework.Tools.Singletons<AssetBundlesManager>
    {
        private const string DOT_JSON = ".json";

        /// <summary>
        /// Shared builder handed by ref to the Append extension in GetClientConfig, so the same
        /// instance is reused on every call.
        /// </summary>
        private System.Text.StringBuilder mSbd = new System.Text.StringBuilder();

        private Jalnera.Framework.Tools.KeyValueList<string, UnityEngine.AssetBundle> mAssetsLoaded = new Jalnera.Framework.Tools.KeyValueList<string, UnityEngine.AssetBundle>();

        private Jalnera.Framework.Tools.KeyValueList<string, UnityEngine.AssetBundle> mConfigsLoaded = new Jalnera.Framework.Tools.KeyValueList<string, UnityEngine.AssetBundle>();

        /// <summary>
        /// Prefabs are keyed by a caller-chosen key, but their components in
        /// mSystemPrafabScriptRaws are keyed by the GameObject itself, so the two tables are linked
        /// through the GameObject.
        /// </summary>
        private Jalnera.Framework.Tools.KeyValueList<string, UnityEngine.GameObject> mSystemPrafabs = new Jalnera.Framework.Tools.KeyValueList<string, UnityEngine.GameObject>();

        private Jalnera.Framework.Tools.KeyValueList<UnityEngine.GameObject, UnityEngine.Component> mSystemPrafabScriptRaws = new Jalnera.Framework.Tools.KeyValueList<UnityEngine.GameObject, UnityEngine.Component>();

        private Jalnera.Framework.Components.AssetsComponent mAssetsComp;

        private const string PATH_KEY_PREFABS = "Prefabs/";

        /// <summary>
        /// Static, so SetClientConfigsABName works without the instance; GetClientConfig passes it
        /// as the bundle name, so it has to be set before that call.
        /// </summary>
        private static string clientConfigsABName;

        /// <summary>
        /// Changed by AddAB and AddABConfig and lowered by UnloadAB; UnloadAB takes a name's
        /// absence from this list as the point at which the bundle may be unloaded.
        /// </summary>
        public Jalnera.Framework.Tools.StringIntValueList LoadedABNames { get; } = new Jalnera.Framework.Tools.StringIntValueList();

        public UnityEngine.AssetBundleManifest ABManifest { get; set; }

        public static void SetClientConfigsABName(string value) => clientConfigsABName = value;

        private void CheckNotEmpty()
        {
            // Looks the AssetsComponent up from ComponentSingletons on first need and caches it;
            // GetAssetSimulate calls this before each read of mAssetsComp.
            if (mAssetsComp == null)
            {
                mAssetsComp = Jalnera.Framework.Components.Cores.ComponentSingletons.Get<Jalnera.Framework.Components.AssetsComponent>(CoreConsts.COMP_ASSETS);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // Config bundles go first, then asset bundles; Unload(true) also destroys objects
            // already loaded from them.
            UnloadAllAssets(ref mConfigsLoaded);
            UnloadAllAssets(ref mAssetsLoaded);
        }

        private void UnloadAllAssets(ref Jalnera.Framework.Tools.KeyValueList<string, UnityEngine.AssetBundle> list)
        {
            // Walks the keys by index, skips null bundles and unloads the rest with their loaded
            // objects before the list itself is handed to Reclaim by ref.
            var keys = list.Keys;
            {
                int cnt = keys.Count;
                string k;
                UnityEngine.AssetBundle value;
                for (int i = 0; i < cnt; i++)
                {
                    k = keys[i];
                    value = list[k];

                    if (value != null)
                    {
                        value.Unload(true);
                    }
                }
            }

            Jalnera.Framework.Tools.Utils.Reclaim(ref list, false, false);
        }

        public void AddSystemPrefab<T>(string key, T target) where T : UnityEngine.Component
        {
            var go = target.gameObject;
            // A repeated key overwrites the prefab stored under it.
            mSystemPrafabs[key] = go;

            var script = target.GetComponent<T>();
            mSystemPrafabScriptRaws[go] = script;
        }

        public T AddSystemPrefab<T>(string key, string prefabName, bool isGetScriptForRaw = true) where T : UnityEngine.Component
        {
            T script = default;

            // The path is relative to a Resources folder, e.g. prefabName "Dialog" loads
            // "Prefabs/Dialog".
            var go = UnityEngine.Resources.Load<UnityEngine.GameObject>(PATH_KEY_PREFABS + prefabName);
            mSystemPrafabs[key] = go;

            // The component is recorded and returned only when isGetScriptForRaw is true;
            // otherwise the method returns null.
            if (isGetScriptForRaw)
            {
                script = go.GetComponent<T>();
                mSystemPrafabScriptRaws[go] = script;
            }

            return script;
        }

        public T GetSysPrefabScriptRawClone<T>(string key) where T : UnityEngine.Component
        {
            T prefab = default;
            if (mSystemPrafabs.IsContainsKey(key))
            {
                var go = mSystemPrafabs[key];
                // Instantiating a component clones its whole GameObject and returns the matching
                // component on the copy; an unknown key yields null.
                prefab = UnityEngine.Component.Instantiate((T)mSystemPrafabScriptRaws[go]);
            }

            return prefab;
        }

        public UnityEngine.GameObject GetSysPrefabClone(string key)
        {
            UnityEngine.GameObject go = null;
            if (mSystemPrafabs.IsContainsKey(key))
            {
                // Each call makes a new instance; a key never added yields null.
                go = UnityEngine.Component.Instantiate(mSystemPrafabs[key]);
            }

            return go;
        }

        public JSONObject GetConfig(string relativePath, string configName)
        {
            UnityEngine.TextAsset textJson;
            string json = string.Empty;

            // The simulated loader gets the name cut at the first dot, while the bundle fallback
            // gets the full name, e.g. "shop.json" is first tried as "shop", and "a.b.json" as
            // "a".
            var fileName = configName.Split('.')[0];
            textJson = GetAssetSimulate<UnityEngine.TextAsset>(relativePath, fileName);

            if (textJson != null)
            {
                json = textJson.text;
            }

            // The config bundle is consulted only when simulation found nothing; if it also fails,
            // the method returns null rather than parsing an empty string.
            if (textJson == null)
            {
                textJson = GetConfig<UnityEngine.TextAsset>(relativePath, configName);
                if (textJson == null)
                {
                    return null;
                }

                json = textJson.text;
            }

            return JSONObject.Create(json);
        }

        public JSONObject GetClientConfig(string UINameKey)
        {
            // Appends DOT_JSON to the key through the shared mSbd and looks the result up in the
            // client config bundle.
            var str = UINameKey.Append(ref mSbd, DOT_JSON);
            return GetConfig(clientConfigsABName, str);
        }

        public T GetConfig<T>(string relativePath, string configName) where T : UnityEngine.Object
        {
            // Returns null when no config bundle was added under relativePath; LoadAsset can still
            // return null for an asset missing from the bundle.
            if (!HasABConfig(relativePath))
            {
                return null;
            }
            
            return mConfigsLoaded[relativePath].LoadAsset<T>(configName);
        }

        public void AddAB(string ABName, UnityEngine.AssetBundle ABAsset)
        {
            if (mAssetsLoaded != null)
            {
                // A repeated name replaces the stored bundle and still calls Change; the log gets
                // code 2 on success and code 3 when the table is null.
                mAssetsLoaded[ABName] = ABAsset;
                LoadedABNames.Change(ABName);
                Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterAssets>.Instance, 2, ABName);
                return;
            }

            Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterAssets>.Instance, 3, ABName);
        }

        public void AddABConfig(string ABName, UnityEngine.AssetBundle ABAsset)
        {
            if (mConfigsLoaded != null)
            {
                // Same steps as AddAB for the config table; UnloadAB only removes from
                // mAssetsLoaded, so config bundles stay until Dispose.
                mConfigsLoaded[ABName] = ABAsset;
                LoadedABNames.Change(ABName);
                Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterAssets>.Instance, 2, ABName);
                return;
            }

            Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterAssets>.Instance, 3, ABName);
        }

        public UnityEngine.AssetBundle GetAB(ref string abName)
        {
            // Null when the name was never added; the log call gets ab == null as its condition
            // together with the name.
            UnityEngine.AssetBundle ab = mAssetsLoaded.IsContainsKey(abName) ? mAssetsLoaded[abName] : null;

            Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterAssets>.Instance, 3, ab == null, abName);
            return ab;
        }

        // Assets
        public T GetAssetSimulate<T>(string abName, string subAssetName) where T : UnityEngine.Object
        {
            CheckNotEmpty();
            return mAssetsComp.SimulateLoadAsset<T>(abName, subAssetName);
        }

        public UnityEngine.GameObject GetAsset(string abName, string subAssetName)
        {
            // A simulated hit wins. On a miss the loaded bundle is tried, and the code-1 log with
            // the asset name is written whether or not the bundle had it.
            UnityEngine.GameObject asset = GetAssetSimulate<UnityEngine.GameObject>(abName, subAssetName);
            if (asset == null)
            {
                var ab = GetAB(ref abName);
                if (ab != null)
                {
                    asset = ab.LoadAsset<UnityEngine.GameObject>(subAssetName);
                }

                Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterAssets>.Instance, 1, subAssetName);
            }

            return asset;
        }

        public T GetAsset<T>(string abName, string subAssetName) where T : UnityEngine.Object
        {
            T asset = GetAssetSimulate<T>(abName, subAssetName);
            if (asset == null)
            {
                var ab = GetAB(ref abName);
                if (ab != null)
                {
                    // Logs an error when subAssetName is null or empty, then still passes it to
                    // LoadAsset.
                    Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(-1, string.IsNullOrEmpty(subAssetName), "error: subAssetName is null. in ab ".Append(abName));
                    asset = ab.LoadAsset<T>(subAssetName);
                }
            }

            // Runs on both paths with asset == null as its condition, so hits from simulation
            // reach the check too.
            Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterAssets>.Instance.CheckAssetValidable(asset == null, ref abName, ref subAssetName);
            return asset;
        }

        public void CreateSoundList(string abName, string soundPrefabName, int poolName)
        {
            var prefab = GetAsset(abName, soundPrefabName);

            // Unity's object truthiness: only a prefab that exists and is not destroyed reaches
            // the pool; otherwise nothing is added.
            if (prefab)
            {
                Jalnera.Framework.Tools.Singletons<GameObjectPoolManager>.Instance.FromPool(poolName, ref prefab);
            }
        }

        public bool HasAB(string ABName)
        {
            // A null table yields false instead of an exception.
            if (mAssetsLoaded == null)
            {
                return false;
            }

            return mAssetsLoaded.IsContainsKey(ABName);
        }

        public bool HasABConfig(string ABName)
        {
            if (mConfigsLoaded == null)
            {
                return false;
            }

            return mConfigsLoaded.IsContainsKey(ABName);
        }

        public void UnloadAB(string abName, bool isUnloadAllLoaded)
        {
            var ab = GetAB(ref abName);

            if (ab != null)
            {
                // Lowers the name's entry by one; the bundle is unloaded and dropped from
                // mAssetsLoaded only when LoadedABNames no longer contains the name. Names not in
                // mAssetsLoaded are ignored.
                LoadedABNames.Change(abName, -1);
                bool have = LoadedABNames.IsContainsKey(abName);

                if (!have)
                {
                    // Passed straight to AssetBundle.Unload: true also destroys objects already
                    // loaded from the bundle.
                    ab.Unload(isUnloadAllLoaded);

                    mAssetsLoaded.Remove(abName);
                }
            }
        }

        public void UnloadABList(ref System.Collections.Generic.List<string> abNames, bool isUnloadAllLoaded)
        {
            Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.TesterBaseApp>.Instance, -1, abNames == null, "error: Asset bundle names is null.");

            // A null list is logged and treated as empty; names are unloaded in list order.
            int len = abNames == null ? 0 : abNames.Count;
            for (int i = 0; i < len; i++)
            {
                UnloadAB(abNames[i], isUnloadAllLoaded);
            }
        }
    }
}
