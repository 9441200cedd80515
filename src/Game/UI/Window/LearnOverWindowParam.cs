/*
 * Pooled argument for opening LearnOverWindow. Create takes an instance from the pool and stores
 * the close callback; the window calls Clean as soon as it has read the callback, and Revert drops
 * the callback so a reused instance starts empty.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine.Events;
using ObjectPool = Jalnera.Framework.ObjectPool;

namespace Game.UI.Window
{
    public class LearnOverWindowParam : IUIEventArg, IPoolItem
    {
        public string UINameOverride { get; set; }
        public UnityAction OnClosePageFunc;

        #region IUIEventArg
        /// <summary>
        /// Assignments to UIName and UIABName are ignored, so every instance opens the same window
        /// from the same bundle.
        /// </summary>
        string IUIEventArg.UIName { get => Consts.UI_LEARN_OVER_WINDOW; set { } }
        string IUIEventArg.UIABName { get => Consts.GetUIABName("learn_over_window"); set { } }
        Action<INotice> IUIEventArg.LoadedCallBack { get; set; }
        #endregion

        public static LearnOverWindowParam Create(UnityAction onClose)
        {
            LearnOverWindowParam param = ObjectPool.Pooling<LearnOverWindowParam>.From();
            param.OnClosePageFunc = onClose;
            return param;
        }

        public void Clean()
        {
            ObjectPool.Pooling<LearnOverWindowParam>.To(this);
        }

        public void Revert()
        {
            OnClosePageFunc = null;
        }
    }
}
