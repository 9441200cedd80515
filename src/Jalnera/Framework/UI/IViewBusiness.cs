/*
 * Gives a view-business object read access to its panel, whose type must implement IUIPanel.
 */
using Jalnera.Framework.Loaders;
using UnityEngine.Events;
using UnityEngine;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// UI 界面控制类扩展接口
    /// </summary>
    public interface IViewBusiness<T> where T : IUIPanel
    { 
         T Target { get; }
    }
}
