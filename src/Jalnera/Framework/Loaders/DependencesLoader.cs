/*
 * Loads a bundle and its dependencies into AssetBundlesManager through a SimpleLoader. Each
 * manifest dependency is queued first, and then the main bundle with a true flag. When the loader
 * calls back, the loaded names are kept in LoadedABNames so Unload can hand them to the manager.
 * Dispose reclaims the loader unless it was marked for automatic release.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 根据目标资源的相对路径ABName,加载AB资源到AssetBundlesManager中
    /// 并返回AB名城列表，目标资源及所有依赖的资源
    /// </summary>
    public class DependencesLoader : IDispose
    {        
        private string mMainAssetName;
        private ICommonLoader mLoader;
        private Action<ICommonLoader> mOnLoaded;
        public List<string> LoadedABNames
        {
            get;
            private set;
        }

        /// <summary>
        /// Each name is split on '/', and its second segment is passed as the path, so every name
        /// needs at least one slash.
        /// </summary>
        public void Load( string ABName, Action<ICommonLoader> loaded = null, bool isAutoReleaseLoader = false )
        {
            mMainAssetName = ABName;
            var mainAssetPath = mMainAssetName.Split( '/' )[ 1 ];
            mOnLoaded = loaded;
            mLoader = new SimpleLoader { OnLoaded = OnAssetsLoaded };
            mLoader.IsAutoRelease = isAutoReleaseLoader;
            //添加依赖资源
            string[] toAddingUrl = null;
            string[] dependences = Singletons<AssetBundlesManager>.Instance.ABManifest.GetAllDependencies( mMainAssetName );
            int len = dependences.Length;
            for( int i = 0; i < len; i++ )
            {
                toAddingUrl = dependences[ i ].Split( '/' );
                mLoader.AddABUpdate( dependences[ i ], toAddingUrl[ 1 ] );
            }
            mLoader.AddABUpdate( mMainAssetName, mainAssetPath, true );
            Utils.Reclaim( ref toAddingUrl );
            Utils.Reclaim( ref dependences );
        }

        /// <summary>
        /// An auto-released loader is only forgotten here, so Dispose will not reclaim it.
        /// </summary>
        private void OnAssetsLoaded( ICommonLoader target )
        {
            LoadedABNames = target.LoadedABNames;
            if(mOnLoaded != null)
            {
                mOnLoaded( target );
            }
            
            if ( mLoader != null && mLoader.IsAutoRelease )
            {
                mLoader = null;
            }
        }

        /// <summary>
        /// The manager receives the recorded names with false, then the list is reclaimed and
        /// cleared; with nothing recorded, this does nothing.
        /// </summary>
        public void Unload()
        {
            if ( LoadedABNames != null )
            {
                var unloadLIst = LoadedABNames;
                Singletons<AssetBundlesManager>.Instance.UnloadABList( ref unloadLIst, false );
                Utils.Reclaim( ref unloadLIst );
                LoadedABNames = null;
            }
        }

        public void UnloadAndDispose()
        {
            Unload();
            Dispose();
        }

        /// <summary>
        /// The loader is reclaimed here only if it is not auto-released.
        /// </summary>
        public void Dispose()
        {
            if( mLoader != null && !mLoader.IsAutoRelease )
            {
                Utils.Reclaim( mLoader );
                mLoader = null;
            }
            mMainAssetName = string.Empty;
            mOnLoaded = null;
        }
    }
}
