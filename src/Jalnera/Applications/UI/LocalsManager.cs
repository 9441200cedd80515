using System;
using System.Collections.Generic;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// 本地化文本: InitLocal reads the language table (LANGUAGE_TABLE, a JSON object of text id to
    /// text) from the locals bundle named by languageABName, loading the bundle first when it is
    /// not there yet; Language(id, params) gives the text, formatted with the params. An unknown id
    /// gives the id itself.
    /// </summary>
    public class LocalsManager : Singletons<LocalsManager>
    {
        public const string LANGUAGE_TABLE = "language.json";

        /// <summary>
        /// The locals bundle; empty until the preload sets it.
        /// </summary>
        public string languageABName = string.Empty;

        /// <summary>
        /// Called each time the language table has been read.
        /// </summary>
        public Action onLanguageInited;

        /// <summary>
        /// True while this app version is under the store's review.
        /// </summary>
        public bool IsExamine { get; set; }

        private Dictionary<string, string> mTexts = new Dictionary<string, string>();

        public void InitLocal()
        {
            if (ReadLanguageTable())
            {
                return;
            }
            SimpleLoader loader = new SimpleLoader();
            loader.OnLoaded += OnLocalsLoaded;
            loader.AddLoad(2, languageABName);
            loader.StartLoad();
        }

        private void OnLocalsLoaded(SimpleLoader loader)
        {
            loader.OnLoaded -= OnLocalsLoaded;
            if (!ReadLanguageTable())
            {
                Singletons<Tester>.Instance.Log(-1, "error: no language table in " + languageABName);
            }
        }

        private bool ReadLanguageTable()
        {
            JSONObject table = Singletons<AssetBundlesManager>.Instance.GetConfig(languageABName, LANGUAGE_TABLE);
            if (table == null)
            {
                return false;
            }
            mTexts.Clear();
            int count = table.keys == null ? 0 : table.keys.Count;
            for (int i = 0; i < count; i++)
            {
                mTexts[table.keys[i]] = table.list[i].str;
            }
            onLanguageInited?.Invoke();
            return true;
        }

        public string Language(string id, params string[] formatParams)
        {
            string text;
            if (id == null || !mTexts.TryGetValue(id, out text))
            {
                return id;
            }
            if (formatParams == null || formatParams.Length == 0)
            {
                return text;
            }
            return string.Format(text, formatParams);
        }
    }
}
