/*
 * Carries the open request for MiddleQuitClassWindow, holding the CancelFunc and ConfirmFunc
 * callbacks the caller supplies. Clean returns the object to the shared pool and Revert resets
 * Content to empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.UI;
using Jalnera.Framework;
using ObjectPool = Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Game;
using UnityEngine.Events;
using System;

namespace Game.UI.Window
{
    public class MiddleQuitClassWindowParam : IUIEventArg,IPoolItem
    {
        public string UINameOverride { get; set; }
        public UnityAction CancelFunc;
        public UnityAction ConfirmFunc;


        #region IUIEventArg
        /// <summary>
        /// The empty setters mean that assigning UIName or UIABName through the interface changes
        /// nothing, and the fixed names are always returned.
        /// </summary>
        string IUIEventArg.UIName { get => "MiddleQuitClassWindow"; set { } }
        string IUIEventArg.UIABName { get => Consts.GetUIABName("middle_quit_class_window"); set { } }
        Action<INotice> IUIEventArg.LoadedCallBack { get; set; }

        public string Content { get; set; }
        public float StayTime { get; private set; }
        public float DisapearTime { get; private set; }
        #endregion



        public void Clean()
        {
            ObjectPool.Pooling<MiddleQuitClassWindowParam>.To(this);
        }

        public void Revert()
        {
            Content = string.Empty;
        }

    }
}
