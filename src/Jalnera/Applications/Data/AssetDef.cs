using System;

namespace Jalnera.Applications.Data
{
    /// <summary> 资源配置表单元数据 </summary>
    [Serializable]
    public class AssetDef
    {
        /// <summary> AB资源包路径 </summary>
        public string ABPath = string.Empty;

        /// <summary> 源资源路径 </summary>
        public string[] sourcePaths = new string[0];

        /// <summary> 生成后可见性 </summary>
        private bool[] mVisibleAfterCreated = new bool[0];

        /// <summary> 对象池名称 </summary>
        private int[] mGameObjectPoolNames = new int[0];

        /// <summary> 引导类型 </summary>
        public int GuideType = 0;

        #region API
        /// <summary>
        /// The array is kept as given; passing null makes the lookups below throw.
        /// </summary>
        public void SetVisibleAfterCreated(bool[] value)
        {
            mVisibleAfterCreated = value;
        }
        public void SetGameObjectPoolNames(int[] value)
        {
            mGameObjectPoolNames = value;
        }
        /// <summary> 生成后可见性 </summary>
        public bool VisibleAfterCreated(int index)
        {
            // Indexes past the end count as visible, so an empty array makes every source visible.
            // With length 2, index 3 gives true.
            return !(mVisibleAfterCreated.Length > index) || mVisibleAfterCreated[index];
        }
        /// <summary> 所属对象池名称 </summary>
        public int GameObjectPoolNames(int index)
        {
            // Past the end yields -1 instead of throwing.
            if (mGameObjectPoolNames.Length <= index)
                return -1;

            return mGameObjectPoolNames[index];
        }
        #endregion
    }
}
