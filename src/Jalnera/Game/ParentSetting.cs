/*
 * Builds the settings panel from config. Init creates one block per setting part, stacks the
 * blocks top down, and wires each item entry's first callback to OpenItem with that item's key.
 * OpenItem maps the key to the view it opens, passing the panel as the opener.
 */
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 家长中心的设置面板：按配置的设置块（m_Template 的副本）自上而下排列其单项，点单项打开它的页面；
    /// 由它打开的页面（商店、签到、宝贝信息）据此知道自己来自家长中心
    /// </summary>
    public class ParentSetting : IParentCenter
    {
        public override float Height { get { return RectTrans.rect.height; } }

        public override float Width { get { return RectTrans.rect.width; } }

        public override void Init(IParentConfig config, float viewHeight, RectTransform view = null)
        {
            // Rebuilt on every Init; blocks made by an earlier call are not kept in this list.
            mBlocks = new List<IFuncBlock>();
            float y = 0;
            PartContent part;
            // Part ids are read from 1 upward and reading stops at the first missing id, so a gap
            // in the ids hides every later part.
            for (int id = 1; (part = config.GetSettingContent(id)) != null; id++)
            {
                IFuncBlock block = Instantiate(m_Template);
                block.Parent = transform;
                block.Identity();
                block.IsVisable = true;
                block.BlockKeyName = part.KeyName;
                // The block title is the content text looked up through the part's name_id.
                block.BlockName = config[part.NameId];
                block.Init(config, part.ItemStartId, part.ItemEndId, m_ItemOffset);
                // Blocks hang downward from the top. Heights 200 and 300 with an offset of 20 put
                // their centres at -100 and -370 and leave y at -540.
                block.Position2D = new Vector2(0, y - block.BlockHeight / 2);
                y -= block.BlockHeight + m_BlockOffset;
                foreach (IItemEntry item in block.GetEntryList())
                {
                    // Copied to a local, so each callback keeps its own item's key.
                    string key = item.ItemKeyName;
                    item.SetItemCallback(0, () => OpenItem(key));
                }
                mBlocks.Add(block);
            }
        }

        /// <summary>
        /// 打开单项的页面
        /// </summary>
        private void OpenItem(string key)
        {
            // Keys not listed here do nothing.
            switch (key)
            {
                case "child_info":
                    // Opens the child view for the current profile's child and user, with the flag
                    // false.
                    ProfileProxy profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                    ViewLoader.CheckUpdateAndOpenView(ChildPageArg.Create(profile.ChildID, profile.UserId, false), Consts.KEY_AB_CHILD_PAGE, Consts.UI_PAGE_CHILD, this);
                    break;
                case "growth_record":
                    Open(Consts.KEY_AB_PAGE_SIGN_IN, Consts.UI_PAGE_SIGN_IN);
                    break;
                case "sign_in":
                    // The sign-in view here is named by its page class, while growth_record uses
                    // the sign-in UI constant from the same bundle.
                    Open(Consts.KEY_AB_PAGE_SIGN_IN, typeof(SignInPage).Name);
                    break;
                case "study_report": // the report of the lesson learned last
                    // Sends a notice naming the parent-center page, together with the last learned
                    // level and lesson.
                    LearndLessonData learned = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).LearnOverviewData;
                    "ShowStudyReport".Var(Consts.UI_PAGE_PARENT_CENTER).Var(learned.LevelLearnd).Var(learned.LessonLearnd).VarEnd<INotice>("Notice");
                    break;
                case "about_us":
                    ViewLoader.CheckUpdateAndOpenView(AboutUsArg.Create(), Consts.KEY_AB_ABOUTUS_PAGE, Consts.UI_PAGE_ABOUTUS, this);
                    break;
                case "feedback":
                    Open(Consts.KEY_AB_FEEDBACK_PAGE, Consts.UI_PAGE_FEEDBACK_PAGE);
                    break;
                case "customer_service":
                    ViewLoader.CheckUpdateAndOpenView(CustomerServicePageArg.Create(), Consts.KEY_AB_PAGE_CUSTOMER_SERVICE, Consts.UI_PAGE_CUSTOMER_SERVICE, this);
                    break;
                case "language":
                    Open(Consts.KEY_AB_ENGLISH_CHINESE_SETTING_Page, Consts.UI_PAGE_ENGLISH_CHINESE_SETTING);
                    break;
                case "game_time":
                    Open(Consts.KEY_AB_SET_GAME_TIME, Consts.UI_PAGE_SET_GAME_TIME);
                    break;
                case "shop":
                    Open(Consts.KEY_AB_PAGE_STORE, typeof(ShopPage).Name);
                    break;
                case "redeem_code":
                    ViewLoader.CheckUpdateAndOpenView(RedeemCodeWidgetArg.Create(), Consts.KEY_AB_REDEEMCODE_WIDGET, Consts.UI_WIDGET_REDEEMCODE, this);
                    break;
            }
        }

        /// <summary>
        /// Shortcut for views that need only a plain UIArg, built from the UI name and the bundle
        /// name derived from abKey.
        /// </summary>
        private void Open(string abKey, string uiName)
        {
            ViewLoader.CheckUpdateAndOpenView(UIArg.CreateArg(uiName, Consts.GetUIABName(abKey)), abKey, uiName, this);
        }
    }
}
