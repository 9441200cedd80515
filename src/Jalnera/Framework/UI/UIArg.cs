/*
 * Carries what is needed to open a UI panel: its name and override, AB name, string and object
 * parameters, a server result and a callback for when loading finishes. CreateArg takes an
 * instance from the UIArg pool, the setters return the same instance so calls can be chained, and
 * Clean hands it back to the pool; Revert clears the names, callback and parameters.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Framework.UI
{
    public class UIArg : IUIEventArg, IPoolItem
    {
        private IGameServerResult mUISeverResult;
        private object mUIObjParam;

        public UIArg SetUIObjectParma(object obj)
        {
            mUIObjParam = obj;
            return this;
        }
        public UIArg SetGameServerResult(IGameServerResult result)
        {
            mUISeverResult = result;
            return this;
        }

        public UIArg SetUIStringParmas(params string[] uiParmas)
        {
            UIStringParms = uiParmas;
            return this;
        }

        /// <summary>
        /// The cast is unchecked, so a stored object of another type throws InvalidCastException
        /// instead of giving null.
        /// </summary>
        public T GetObjectParma<T>() where T:class
        {
            if (mUIObjParam!=null)
            {
                return (T)mUIObjParam;
            }
            return null;
        }
        /// <summary>
        /// T only chooses the type of the cast; the declared return type stays IGameServerResult.
        /// </summary>
        public IGameServerResult GetResult<T>() where T : IGameServerResult
        {
            if (mUISeverResult != null)
            {
                return (T)mUISeverResult;
            }
            return null;
        }
        public static UIArg CreateArg(string uiName, string uiABName = null, Action<INotice> callBack = null)
        {
            UIArg uiArg = Pooling<UIArg>.From();
            uiArg.UIName = uiName;
            uiArg.UIABName = uiABName;
            uiArg.LoadedCallBack = callBack;
            return uiArg;
        }

        public void Revert()
        {
            UINameOverride = string.Empty;
            UIName = string.Empty;
            UIABName = string.Empty;
            LoadedCallBack = null;
            UIStringParms = null;
            mUIObjParam = null;
        }
        public void Clean()
        {
            Pooling<UIArg>.To(this);
        }

        public string UIName { get; set; }
        public string UINameOverride { get; set; }
        public string UIABName { get; set; }
        public string[] UIStringParms { get; set; }
        public Action<INotice> LoadedCallBack { get; set; }
    }
}
