/*
 * Argument used to open VideoGame3Page. UIName is fixed, and UIABName comes from
 * Consts.GetUIABName for "ui_video_game3". Their setters ignore any assigned value. Clean and
 * Revert do nothing, so a reused argument keeps its override name and loaded callback.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using System;
using UnityEngine;

public class VideoGame3PageUIArg : IUIEventArg, IPoolItem
{
    public string UINameOverride { get; set; }

    public string UIName
    {
        get { return "VideoGame3Page"; }
        // The value is discarded, so the page name stays fixed.
        set{}
    }

    public string UIABName
    {
        get { return Consts.GetUIABName("ui_video_game3", true); }
        set { }
    }

    /// <summary>
    /// UI加载完成回调。在实现IPanel的Init和OnOpen前调用
    /// </summary>
    public Action<INotice> LoadedCallBack { get; set; }

    public void Clean()
    {

    }

    public void Revert()
    {

    }

}
