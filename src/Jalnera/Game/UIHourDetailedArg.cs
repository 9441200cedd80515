/*
 * A pooled UI arg that always opens HourDetailedPage from the ui_shop_page bundle. Create takes an
 * instance from the pool and Clean puts it back.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 打开游戏课时详细界面UI界面参数
    /// </summary>
    public class UIHourDetailedArg : IUIEventArg, IPoolItem
    {
        /// <summary>
        /// 要加载打开的UIPage名字
        /// 继承 IUIEventArg 必须要实现的
        /// </summary>
        public string UINameOverride { get; set; }
        /// <summary>
        /// The setter drops any value, so the page and bundle names can't be changed.
        /// </summary>
        public string UIName { get { return "HourDetailedPage"; } set { } }
        public string UIABName { get { return Consts.GetUIABName("ui_shop_page"); } set { } }
        public Action<INotice> LoadedCallBack { get; set; }

        /// <summary>
        /// 创建一个课时详细UI界面弹框参数
        /// </summary>
        /// <returns></returns>
        public static UIHourDetailedArg Create()
        {
            return Pooling<UIHourDetailedArg>.From();
        }
        public void Clean()
        {
            // After Clean the instance belongs to the pool again and should not be used.
            Pooling<UIHourDetailedArg>.To(this);
        }

        public void Revert()
        {
        }
    }
}
