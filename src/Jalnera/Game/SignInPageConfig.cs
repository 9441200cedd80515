/*
 * Reads the sign-in settings from three table models of the modules data proxy when the object is
 * built. The first row of the setup table gives the QR url, the day count and the content count.
 * That many rows of the detail and content tables are then copied into arrays. The integer indexer
 * returns a day's detail after a range check. The string indexer searches the contents by name.
 */
using UnityEngine;
using System;
using Jalnera.Game;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
	/// 签到页面场景对话页数据结构
	/// </summary>
    public class SignInPageConfig
    {
        private SignInConfig[] mConfig;
        private SignInDetail[] mDetails;

        private SignInContent[] mContents;

        /// <summary>
        /// 构造函数中初始化配置数据
        /// </summary>
        public SignInPageConfig()
        {
            // The tables are read at construction, so the modules data proxy must already hold
            // them when this object is created.
            InitConfig();
        }

        /// <summary>
        /// 初始化配置数据
        /// </summary>
        public void InitConfig()
        {
            ProxyModulesData moduleProxy = Singletons<DataManager>.Instance.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            JSONObject tSetup = moduleProxy.GetTabelModel(Consts.TABLE_SIGN_IN_CONFIG).Source;
            JSONObject tConfig = moduleProxy.GetTabelModel(Consts.TABLE_SIGN_IN_DETAILS).Source;
            JSONObject tContent = moduleProxy.GetTabelModel(Consts.TABLE_SIGN_IN_CONTENT).Source;

            // Only the first setup row is read, so every setting is reached through index 0.
            mConfig = new SignInConfig[1];
            mConfig[0].QrcodeUrl = tSetup[0].GetStringValue("qrcode_url");
            mConfig[0].TotalDay = tSetup[0].GetIntValue("total_day");
            mConfig[0].StartId = tSetup[0].GetIntValue("start_id");
            mConfig[0].EndId = tSetup[0].GetIntValue("end_id");

            mConfig[0].ContentStartId = tSetup[0].GetIntValue("content_start_id");
            mConfig[0].ContentEndId = tSetup[0].GetIntValue("content_end_id");
            mConfig[0].TotalContentCount = tSetup[0].GetIntValue("total_content_count");

            // Both array sizes come from the setup row. The detail and content tables must have at
            // least TotalDay and TotalContentCount rows for the loops below.
            mDetails = new SignInDetail[mConfig[0].TotalDay];
            mContents = new SignInContent[mConfig[0].TotalContentCount];

            for (int i = 0; i < mConfig[0].TotalDay; i++)
            {
                mDetails[i].Day = tConfig[i].GetIntValue("day_id");
                mDetails[i].StarCount = tConfig[i].GetIntValue("star_count");
                mDetails[i].CardName = tConfig[i].GetStringValue("card_name");

                // Underscores in slogans become commas; for example "a_b" becomes "a,b".
                mDetails[i].SloganChinese = tConfig[i].GetStringValue("slogan_chinese").Replace("_", ",");
                mDetails[i].SloganEnglish = tConfig[i].GetStringValue("slogan_english").Replace("_", ",");
            }

            for (int i = 0; i < mConfig[0].TotalContentCount; i++)
            {
                mContents[i].ContentName = tContent[i].GetStringValue("content_name");
                // Underscores in content become line breaks, so "x_y" shows on two lines.
                mContents[i].Content = tContent[i].GetStringValue("content").Replace("_", "\n");
            }
        }

        /// <summary>
        /// 获取所有签到内容
        /// </summary>
        public SignInDetail[] AllDetails
        {
            get
            {
                return this.mDetails;
            }
        }

        public int TotalDay
        {
            get
            {
                return this.mConfig[0].TotalDay;
            }
        }

        public string QrcodeUrl
        {
            get
            {
                return mConfig[0].QrcodeUrl;
            }
        }

        /// <summary>
        /// 获取签到内容
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public SignInDetail this[int index]
        {
            get
            {
                // TotalDay is also the length of mDetails, so this check matches the array bounds.
                if (index < 0 || index >= mConfig[0].TotalDay)
                {
                    throw new ArgumentOutOfRangeException("索引超限");
                }
                return mDetails[index];
            }
        }

        /// <summary>
        /// 根据键索引值
        /// </summary>
        /// <param name="key"> 索引</param>
        /// <returns></returns>
        public string this[string key]
        {
            get
            {
                // Linear search: the first entry whose name matches wins, and null is returned
                // when none does.
                for (int i = 0; i < mContents.Length; i++)
                {
                    if (mContents[i].ContentName == key)
                    {
                        return mContents[i].Content;
                    }
                }
                return null;
            }
        }
    };
}
