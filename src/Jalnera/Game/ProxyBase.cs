/*
 * Loads JSON config tables from asset bundles into models kept in a KeyValueList by integer ID.
 * ProxyConfig<T> reads the table named at construction during InitProxy, builds one model per
 * entry through CreateModelForInit, and disposes all of them in PurgeModel. ProxyConfigModels
 * skips that startup load and instead loads one ModelConfigBase per InitConfig call, taking
 * configs from the object pool and returning them on removal.
 */
using System.Collections.Generic;

namespace Jalnera.Game
{
	/// <summary>
	/// 数据层基类
	/// </summary>
	public class ProxyConfig <T> : Jalnera.Framework.Cores.Observer.Datas.Proxy where T : IDataModel
	{
        /// <summary>
        /// 所属 asset bundle 路径
        /// </summary>
        protected string mABName;
        /// <summary>
        /// 配置文件名称
        /// </summary>
        protected string mConfigName;

        /// <summary>
        /// 模型集合
        /// </summary>
        protected Jalnera.Framework.Tools.KeyValueList<int, T> mModels;
        
		/// <summary>
		/// Scratch references reused by InitProxy and PurgeModel in place of locals.
		/// </summary>
		private T mModelTemp;
		private JSONObject mJSONItemTemp, mDataListTemp;

		/// <summary>
		/// 初始化数据层基类
		/// </summary>
        public ProxyConfig(int name, string ABName, string configName) : base(name)
        {
            this.mABName = ABName;
            this.mConfigName =  configName;
            mModels = new Jalnera.Framework.Tools.KeyValueList<int, T>();
        }

        /// <summary>
        /// 释放对应资源
        /// </summary>
        protected virtual void PurgeModel()
        {
            // Calls the base Purge, disposes each model through the overridable PurgeModel(ref T),
            // then reclaims the collection.
            base.Purge();
            var keys = mModels.Keys;
            var len = keys.Count;
            for (var i = 0; i < len; i++)
            {
                this.mModelTemp = mModels.GetValue(keys[i], false);
                PurgeModel(ref mModelTemp);
            }
            Jalnera.Framework.Tools.Utils.Reclaim(ref mModels);
        }

        protected virtual void PurgeModel(ref T model)
        {
            model.Dispose();
        }

        public override void InitProxy()
        {
            base.InitProxy();
            // Nothing is loaded when the collection is gone, a name is missing, or the bundle has
            // no such config.
            if (mModels == null || string.IsNullOrEmpty(mABName) || string.IsNullOrEmpty(mConfigName))
            {
                return;
            }
            mDataListTemp = Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Managers.AssetBundlesManager>.Instance.GetConfig(this.mABName, this.mConfigName);
            if (mDataListTemp == null)
            {
                return;
            }
            this.mModelTemp = default(T);
            this.mJSONItemTemp = null;
            var getValueCount = this.mDataListTemp.keys.Count;
            // 根据配置数量 构造数据配置类
            for (var i = 0; i < getValueCount; i++)
            {
                mJSONItemTemp = mDataListTemp[i];
                // Subclasses must override CreateModelForInit: the base version returns
                // default(T), and SetSource is then called on that. Entries that share an ID
                // overwrite each other, so the last one wins.
                mModelTemp = CreateModelForInit();
                mModelTemp.SetSource(ref mJSONItemTemp);
                mModels[this.mModelTemp.ID] = this.mModelTemp;
            }
            // The scratch JSON references are cleared and released after the loop, so the proxy
            // does not keep them.
            if (mJSONItemTemp != null)
            {
                mJSONItemTemp.Clear();
                mJSONItemTemp = null;
            }
            mDataListTemp.Clear();
            mDataListTemp = null;
        }

        protected virtual T CreateModelForInit()
        {
            return default(T);
        }

        public T GetModel(int id)
        {
            return mModels == null ? default(T) : mModels[id];
        }
    }

    public class ProxyConfigModels : ProxyConfig<ModelConfigBase>
    {
        public ProxyConfigModels() : base(Consts.PROXY_CONFIG, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Left empty so no table is read at startup; configs load one at a time through
        /// InitConfig.
        /// </summary>
        public override void InitProxy()
        {

        }

        /// <summary>
        /// 初始化数据层
        /// </summary>
        /// <param name="ABName">AssetBundle 名称</param>
        /// <param name="configName">配置名称</param>
        /// <returns></returns>
        public ModelConfigBase InitConfig(int name, string ABName, string configName)
        {
            // SetSourceFrom changes the shared bundle and config names before loading. If the name
            // is already loaded, the result is null rather than the existing config; GetConfig
            // returns the existing one.
            SetSourceFrom(ABName, configName);
            if (!InitConfigByInfo(name, configName))
            {
                return null;
            }
            return GetConfig(name);
        }

        /// <summary>
        /// 通过指定信息构建数据层
        /// </summary>
        /// <returns></returns>
        private bool InitConfigByInfo(int name, string tabelName)
        {
            // Creates a pooled config only for a new name; a missing table is logged, but the
            // config is still created and stored with the null table.
            var result = !this.mModels.IsContainsKey(name);
            if (result)
            {
                var table = Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Managers.AssetBundlesManager>.Instance.GetConfig(this.mABName, this.mConfigName);
                if (table == null)
                {
                    UnityEngine.Debug.LogWarning("table is null,name: " + this.mConfigName);
                }
                var config = Jalnera.Framework.ObjectPool.Pooling<ModelConfigBase>.From();
                config.tabelName = tabelName;
                config.Reinit(name, ref table);
                this.mModels[name] = config;
            }
            return result;
        }

        public void SetSourceFrom(string ABName, string configName)
        {
            this.mABName = ABName;
            this.mConfigName = configName;
        }

        /// <summary>
        /// Returns the config to the pool and removes its entry from mModels.
        /// </summary>
        public void RemoveConfig(int name)
        {
            if (mModels.IsContainsKey(name))
            {
                Jalnera.Framework.ObjectPool.Pooling<ModelConfigBase>.To(this.mModels.GetValue(name));
                this.mModels.Remove(name);
            }
        }

        /// <summary>
        /// Removes by the model's ID only when the model is in the collection. With pooling on, the
        /// model goes back to the pool and the caller's reference is set to null; with it off, the
        /// caller keeps the object.
        /// </summary>
        public void RemoveConfig(ref ModelConfigBase model, bool isPoolingOrDispose = true)
        {
            if (this.mModels.IsContainsValue(model))
            {
                this.mModels.Remove(model.ID);
                if (isPoolingOrDispose)
                {
                    Jalnera.Framework.ObjectPool.Pooling<ModelConfigBase>.To(model);
                    model = null;
                }
            }
        }

        public ModelConfigBase GetConfig(int name)
        {
            // Null for an unloaded name or a missing collection.
            return mModels == null || !this.mModels.IsContainsKey(name) ? null : this.mModels[name];
        }
    }
}
