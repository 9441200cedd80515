/*
 * Builds the guide table source list in two stages. At first, TabelSourceList returns a single
 * source for the guide states table; after InitOtherGuideTabels, it grows by one source per guide
 * state, taking each table id and config name from the settings table. It also records which guide
 * states have their assets ready and reads the guide setting id from client config when
 * constructed.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 新手引导配置表
    /// </summary>
    public class ProxyEnGuides : ProxyGame
    {
        public ProxyEnGuides() : base(Consts.PROXY_GUIDE)
        {
            GameSettingComponent m = Jalnera.Framework.Components.Cores.ComponentSingletons.Get<GameSettingComponent>((int)GameSettingComponent.SettingCategory.clientConfig);
            // Needs the client-config setting component and its clientConfig to be present when
            // the proxy is created.
            mGuideSettingID = m.clientConfig.guideSettingID;
        }

        /// <summary>
        /// 初始化其余表格
        /// </summary>
        public void InitOtherGuideTabels()
        {
            // The flag is set before the base InitProxy so that TabelSourceList, when next read,
            // builds the expanded list. The single-source list must already exist, because entry 0
            // is copied from it.
            mIsSettingTabelCreated = true;
            base.InitProxy();
        }

        public int GetGuideDataTabelName(int id)
        {
            // Reads column state_tn_0 of row id. The value stays -1 if nothing is found.
            var key = "state_tn_0";
            var tabelName = -1;
            mGuideSettingTabel.GetValue(ref tabelName, id.ToString(), key);
            return tabelName;
        }

        /// <summary>
        /// Records each state once; IsGuideAssetReady then reports whether that state was recorded.
        /// </summary>
        public void SetGuideAssetReady(int guideState)
        {
            if (this.mActivedStateAssetNames.IndexOf(guideState) < 0)
            {
                this.mActivedStateAssetNames.Add(guideState);
            }
        }
        public bool IsGuideAssetReady(int guideState)
        {
            return !(-1 == this.mActivedStateAssetNames.IndexOf(guideState));
        }

        private int mGuideStateCount;
        public int GuideStateCount
        {
            get
            {
                // Computed on first read from the entries of the settings table, creating that
                // pooled table from TABLE_EN_GUIDE_SETTING if needed. A count of 0 is not cached,
                // so an empty table is looked up again on each read.
                if (mGuideStateCount == 0)
                {
                    if (mGuideSettingTabel == null)
                    {
                        var sourceModel = this.GetTabelModel(Consts.TABLE_EN_GUIDE_SETTING);
                        mGuideSettingTabel = Jalnera.Framework.ObjectPool.Pooling<ModelConfigBase>.From();
                        var source = sourceModel.Source;
                        mGuideSettingTabel.SetSource(ref source);
                    }
                    this.mGuideStateCount = mGuideSettingTabel.Source.keys.Count;
                }
                return mGuideStateCount;
            }
        }

        public string GuideSettingID { get { return this.mGuideSettingID; } set { this.mGuideSettingID = value; } }
        private string mGuideSettingID = "1";
        private bool mIsSettingTabelCreated;
        private bool mIsStateTabelCreated;
        private ModelConfigBase mGuideSettingTabel;
        private System.Collections.Generic.List<int> mActivedStateAssetNames = new System.Collections.Generic.List<int>();

        protected override TabelSource[] TabelSourceList
        {
            get
            {
                if (mTabelSourceList == null && !mIsSettingTabelCreated)
                {
                    mTabelSourceList = new TabelSource[1]
                    {
                        new TabelSource(17, "en_guide_conf/en_guide_conf.ab", "en_guide_states.json")
                    };
                }
                else if (mIsSettingTabelCreated && !mIsStateTabelCreated)
                {
                    // Example: 3 states give a list of 4, where entry 0 keeps the states table and
                    // entries 1 to 3 take their table id and config name from rows 1 to 3 of the
                    // settings table. mIsStateTabelCreated makes this expansion happen only once.
                    var count = this.GuideStateCount;
                    var k1 = string.Empty;
                    var k2 = string.Empty;
                    var _list = new TabelSource[(count + 1)];
                    _list[0] = mTabelSourceList[0];
                    count = _list.Length;
                    for (var i = 1; i < count; i++)
                    {
                        var tabelName = GetGuideDataTabelName(i);
                        k1 = "state_confn_0";
                        // Reads the row for state i.
                        mGuideSettingTabel.GetValue(ref k2, i.ToString(), k1);
                        _list[i] = new TabelSource(tabelName, "en_guide_conf/en_guide_conf.ab", k2);
                    }
                    Framework.Tools.Utils.Reclaim(ref mTabelSourceList);
                    mTabelSourceList = _list;
                    this.mIsStateTabelCreated = true;
                }
                return mTabelSourceList;
            }
        }
    }
}
