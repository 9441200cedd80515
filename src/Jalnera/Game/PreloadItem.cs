/*
 * Describes one startup resource and adds its version name to a check list without duplicates,
 * creating the list when the caller passes null.
 */
using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// 启动时要先更新/加载的一个资源（在 ResVersionsCommand 上配置）
    /// </summary>
    [System.Serializable]
    public class PreloadItem
    {
        /// <summary>
        /// 资源包路径，如 "main_confs/main_confs.ab"
        /// </summary>
        public string resName;

        /// <summary>
        /// 加载类型：1 资源包，2 配置
        /// </summary>
        public int loadType;

        /// <summary>
        /// 把本项的版本名（如 "main_confs.ab"）加入首批检查列表，已有的不重复加
        /// </summary>
        public void CheckAndFillToPreloadList(ref List<string> list)
        {
            // A null or empty resName adds nothing and leaves a null list null.
            if (string.IsNullOrEmpty(resName))
            {
                return;
            }
            // Because the list is passed by ref, the caller sees the new list.
            if (list == null)
            {
                list = new List<string>();
            }
            string name = Consts.SplitToResVersionName(resName, false);
            if (!list.Contains(name))
            {
                list.Add(name);
            }
        }
    }
}
