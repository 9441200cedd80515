/*
 * Describes one resource to load: a numeric load type, a bundle name, an optional name for dynamic
 * loading and a flag for always loading it.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 简单单资源加载器数据
    /// </summary>
    public class SimpleLoaderResItem : Interfaces.IDispose
    {
        public int LoadType
        {
            get;
            set;
        }
        public string ABName
        {
            get;
            set;
        }
        public string DynamicLoadName
        {
            get;
            set;
        }

        public bool LoadAlway
        {
            get;
            set;
        }
        public SimpleLoaderResItem( int loadType , string ABNameValue , string dynamicLoadName="" , bool isLoadAlway = false )
        {
            LoadType = loadType;
            ABName = ABNameValue;
            DynamicLoadName = dynamicLoadName;
            // The flag only holds when a bundle name is given; an empty or null name forces false.
            LoadAlway = ( !this.ABName.IsNullOrEmpty() ) && isLoadAlway;
        }
        /// <summary>
        /// LoadType becomes -1 and the strings become empty, so a disposed item names no resource.
        /// </summary>
        public void Dispose()
        {
            ABName = string.Empty;
            LoadType = -1;
            LoadAlway = false;
            DynamicLoadName = string.Empty;
        }
    }
}
