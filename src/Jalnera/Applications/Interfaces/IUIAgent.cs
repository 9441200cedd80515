using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using System;
using System.Collections.Generic;

namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// Stands for one view in the UI system: what to open (ABName, the UI name), the flags the
    /// system acts on once the agent is marked Vaild (IsOpen, IsClose, WillRelease), and what it
    /// hands back (OnUIOpenCallback).
    /// </summary>
    public interface IUIAgent : IEntitasComponent, IVaildabel
    {
        new string SearchName { get; set; }
        string ABName { get; set; }
        object UISender { get; set; }
        IUIEventArg UIEventArg { get; set; }
        Action<INotice> OnUIOpenCallback { get; set; }
        bool IsViewVisible { get; set; }
        bool IsOpen { get; set; }
        bool IsClose { get; set; }
        bool IsFirstCreate { get; set; }
        bool WillRelease { get; set; }
        List<string> ABUnloads { get; set; }

        void SetUIName(string UINameValue);
    }
}
