using Jalnera.Framework.Interfaces;
using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// GET应用约定的资源版本
    /// </summary>
    public interface IResVersionGetNotice : INotice
    {
        /// <summary>
        /// 获取到的应用约定的资源清单
        /// </summary>
        List<IResVersionInfo> Result { get; set; }
    }
}
