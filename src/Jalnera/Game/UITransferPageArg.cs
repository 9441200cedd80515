/*
 * A pooled open argument for the transfer page. UIName and UIABName are fixed, and their setters
 * ignore any value. ShowHouseBoat and IsFadeWaterWhenDown tell TransferPage.OnOpen whether to show
 * the houseboat and whether the water fades on the way down. Create takes an instance from the
 * pool, and Clean returns it.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    public class UITransferPageArg: IUIEventArg, IPoolItem
    {
        private Action<INotice> mLoadedCallback;
        
        /// <summary>
        /// Defaults to fading; Revert restores this value when the arg is reused from the pool.
        /// </summary>
        private bool mIsFadeWaterWhenDown = true;

        private bool mIsShowHouseboat;
        public string UINameOverride { get; set; }
        public bool ShowHouseBoat
        {
            get { return mIsShowHouseboat; }
            set { mIsShowHouseboat = value; }
        }

        public bool IsFadeWaterWhenDown
        {
            get { return mIsFadeWaterWhenDown; }
            set { mIsFadeWaterWhenDown = value; }
        }
        public string UIName { get { return "TransferPage"; } set { } }
        public string UIABName { get { return Consts.GetUIABName("ui_transfer_page"); } set { } }
        public Action<INotice> LoadedCallBack { get { return mLoadedCallback; } set { mLoadedCallback = value; } }
        public static UITransferPageArg Create()
        {
            return Pooling<UITransferPageArg>.From();
        }
        public void Clean()
        {
            Pooling<UITransferPageArg>.To(this);
        }

        /// <summary>
        /// Revert resets mIsShowHouseboat, so a pooled arg starts again with no houseboat
        /// unless the caller sets it.
        /// </summary>
        public void Revert()
        {
            // The loaded callback is cleared too, so a reused arg carries nothing over from its
            // previous caller.
            mLoadedCallback = null;
            mIsFadeWaterWhenDown = true;
            mIsShowHouseboat = false;
        }
    }
}
