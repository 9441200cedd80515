/*
 * Keeps a game's loaded configuration models and a two-level string table of ValueObjects.
 * InitConfs must run first, because it fetches the config proxy from DataManager. It then loads or
 * looks up each definition's model, registers it by integer id, and stores that id as text under
 * the "configs" category, keyed by the definition's name. GetConfValue converts one cell of a
 * registered model into a ValueObject, and GetValue and SetValue read and write the table.
 */
using Jalnera.Applications.Data;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System.Collections.Generic;

namespace Jalnera.Game
{
    public class GameData : IDispose
    {
        public const string FIELD_CONFIGS = "configs";
        
        private ProxyConfigModels mProxyConfig;

        /// <summary>
        /// Definitions whose proxyConfigName is int.MaxValue are skipped. The scratch variables are
        /// shared across iterations through ref, so after the loop they hold the last processed
        /// definition's values.
        /// </summary>
        public void InitConfs(ConfDef[] confs)
        {
            mProxyConfig = DataManager.Instance.GetDataProxy<ProxyConfigModels>(Consts.PROXY_CONFIG);

            string confID = string.Empty;
            ValueObject value = null;
            ModelConfigBase confBase = null;
            int confCount = confs.Length;
            for (int i = 0; i < confCount; i++)
            {
                ConfDef def = confs[i];
                if (def.proxyConfigName == int.MaxValue)
                    continue;

                FillGameData(ref confBase, ref def, ref confID, ref value);
            }
        }

        public void Dispose()
        {
            mProxyConfig = null;

            Utils.Reclaim(ref mConfigDict, false);
            Utils.Reclaim(ref mTableDict, false);
        }

        #region ProxyConfig Methods

        private void FillGameData(ref ModelConfigBase confBase, ref ConfDef def, ref string confID, ref ValueObject value)
        {
            // If InitConfig returns null, the model the proxy already holds under that id is used
            // instead.
            confBase = mProxyConfig.InitConfig(def.proxyConfigName, def.ABPath, def.sourcePath);
            if (confBase == null)
                confBase = mProxyConfig.GetModel(def.proxyConfigName);

            // The first model registered for an id is kept, and a later definition with the same
            // id does not replace it. That definition's name still gets its own entry in the
            // table.
            if (!mConfigDict.ContainsKey(def.proxyConfigName))
                mConfigDict.Add(def.proxyConfigName, confBase);

            confID = def.proxyConfigName.ToString();
            value = new ValueObject(confID);
            
            SetValue(FIELD_CONFIGS, def.name, value);
        }

        public ValueObject GetConfValue(int confName, string row, string col)
        {
            // Returns null when the id was never registered or when the requested row and column
            // yield no node.
            if (!mConfigDict.ContainsKey(confName))
                return null;

            JSONObject n = null;
            mConfigDict[confName].GetValue(ref n, row, col);
            if (n == null)
                return null;

            //trans to value object
            ValueObject result = ValueObject.New("");
            TransAndFillValue(ref result, ref n);
            return result;
        }

        private void TransAndFillValue(ref ValueObject result, ref JSONObject n)
        {
            // The three checks are independent, so a node that is none of bool, number or string
            // leaves result untouched.
            if (n.IsBool)
                result.AsBool = n.b;

            if (n.IsNumber)
                result.AsFloat = n.n;

            if (n.IsString)
                result.Value = n.str;
        }

        public Dictionary<int, ModelConfigBase> ConfigDict
        {
            get { return mConfigDict; }
        }

        #endregion

        #region Data Methods and Atts

        private Dictionary<int, ModelConfigBase> mConfigDict = new Dictionary<int, ModelConfigBase>();

        private Dictionary<string, ValueTable> mTableDict = new Dictionary<string, ValueTable>();

        #endregion

        #region Data Methods for External class


        public ValueObject GetValue(string categ, string key)
        {
            if (!mTableDict.ContainsKey(categ))
                return null;

            if (!mTableDict[categ].ContainsKey(key))
                return null;

            return mTableDict[categ][key];
        }

        /// <summary>
        /// Creates a category's table on first use, and an existing key in it is overwritten.
        /// </summary>
        public void SetValue(string categ, string key, ValueObject val)
        {
            if (!mTableDict.ContainsKey(categ))
                mTableDict.Add(categ, new ValueTable());

            mTableDict[categ][key] = val;
        }

        #endregion

    }
}
