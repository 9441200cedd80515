using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 资源白名单（资源文件）：列出的资源名不受版本检查限制
    /// </summary>
    public class ResWhiteListConfig : ScriptableObject
    {
    }
}
