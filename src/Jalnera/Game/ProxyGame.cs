/*
 * Base proxy that loads its config tables into the shared config proxy when it is initialised.
 * Subclasses supply the list through TabelSourceList. GetTabelModel later reads from the same
 * shared proxy, which is fetched on first use and cached.
 */
using Jalnera.Framework.Cores.Observer.Datas;

namespace Jalnera.Game
{
    /// <summary>
    /// 带配置表的游戏数据代理：InitProxy 时按 TabelSourceList 把表载入公共的配置代理(201)
    /// </summary>
    public class ProxyGame : Proxy, IProxyGame
    {
        /// <summary>
        /// 子类缓存的配置表清单
        /// </summary>
        protected TabelSource[] mTabelSourceList;

        private ProxyConfigModels mConfigModels;

        public ProxyGame(int name) : base(name)
        {
        }

        /// <summary>
        /// 需要载入的配置表
        /// </summary>
        protected virtual TabelSource[] TabelSourceList
        {
            get { return mTabelSourceList; }
        }

        /// <summary>
        /// 载入清单中的表；已载入的表不再重复载入
        /// </summary>
        public override void InitProxy()
        {
            base.InitProxy();
            TabelSource[] list = TabelSourceList;
            // A null list means this proxy has no tables, so only the base initialisation runs.
            if (list == null)
            {
                return;
            }
            for (int i = 0; i < list.Length; i++)
            {
                TabelSource source = list[i];
                // Null entries are skipped. A table that is already registered is not loaded
                // again, so two proxies that list the same table load it only once.
                if (source != null && ConfigModels.GetConfig(source.TabelProxyName) == null)
                {
                    ConfigModels.InitConfig(source.TabelProxyName, source.ABName, source.TabelName);
                }
            }
        }

        /// <summary>
        /// 取已载入的配置表，未载入时为 null
        /// </summary>
        public ModelConfigBase GetTabelModel(int tabelProxyName)
        {
            return ConfigModels == null ? null : ConfigModels.GetConfig(tabelProxyName);
        }

        private ProxyConfigModels ConfigModels
        {
            get
            {
                // If the lookup returns null, nothing is cached and it is tried again on the next
                // access. Until then GetTabelModel returns null.
                if (mConfigModels == null)
                {
                    mConfigModels = ApplicationExtensions.GetDataProxy<ProxyConfigModels>(Consts.PROXY_CONFIG);
                }
                return mConfigModels;
            }
        }
    }
}
