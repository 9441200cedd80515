/*
 * Pooled open argument for ChildInfoWidget and its ui_child_info_widget bundle, carrying an
 * IsUpdateChildInfo flag and a load callback. Create takes an instance from the pool and Clean
 * returns it, and Revert clears the fields for the next use.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using System;

namespace Jalnera.Game
{
    public class UIChildInfoArg:IUIEventArg,IPoolItem
    {
        public string UINameOverride { get; set; }
        bool mIsUpdateChildInfo = false;
        public bool IsUpdateChildInfo
        {
            get { return mIsUpdateChildInfo; }
            set { mIsUpdateChildInfo = value; }
        }
        public string UIName
        {
            get { return "ChildInfoWidget"; }
            set { }
        }

        public string UIABName
        {
            get { return Consts.GetUIABName("ui_child_info_widget"); }
            set { }
        }
        Action<Framework.Interfaces.INotice> mCallBack;
        public Action<Framework.Interfaces.INotice> LoadedCallBack
        {
            get { return mCallBack; }
            set { mCallBack = value; }
        }

        /// <summary>
        /// Use Create rather than new, so that instances come from the pool and go back to it.
        /// </summary>
        public static UIChildInfoArg Create()
        {
            return Pooling<UIChildInfoArg>.From();
        }

        public void Clean()
        {
            // After Clean, the instance belongs to the pool and the caller should no longer use
            // it.
            Pooling<UIChildInfoArg>.To(this);
        }

        /// <summary>
        /// Resets the callback, IsUpdateChildInfo and UINameOverride before the
        /// next pooled use.
        /// </summary>
        public void Revert()
        {
            mCallBack = null;
            mIsUpdateChildInfo = false;
            UINameOverride = null;
        }
    }
}
