using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 资源白名单（资源文件）：列出的资源名不受版本检查限制
    /// </summary>
    public class ResWhiteListConfig : ScriptableObject
    {
        /// <summary>
        /// 白名单里的资源名
        /// </summary>
        public List<string> resNames = new List<string>();
    }
}
