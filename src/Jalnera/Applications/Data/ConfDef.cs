using Jalnera.Applications.Interfaces;
using System;

namespace Jalnera.Applications.Data
{
    /// <summary> 配置表单元数据 </summary>
    [Serializable]
    public class ConfDef
    {
        /// <summary> AB资源包路径 </summary>
        public string ABPath = string.Empty;

        /// <summary> 源资源路径 </summary>
        public string sourcePath = string.Empty;

        /// <summary> 配置表数据资源名称 </summary>
        public string name = string.Empty;

        /// <summary> 配置数据类型 </summary>
        public int proxyConfigName = int.MaxValue;
    }
}
