/*
 * Gathers the names of asset bundles that a bundle depends on, using the manifest of the
 * AssetBundlesManager singleton. Names go into a caller-supplied list without duplicates, and
 * AfterResultAdded runs after each new entry. mDependenceChecked records the names already
 * expanded, so recursion descends into each name once.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 依赖资源创建器
    /// </summary>
    public class DependencesCreater
    {
        private List<string> mABWaitingList;

        public List<string> ABWaitingList
        {
            get
            {
                return mABWaitingList;
            }
        }

        /// <summary>
        /// 只获取依赖资源,如果为false,则会把主资源也获取到
        /// </summary>
        public bool OnlyGetDependeces
        {
            get;
            set;
        }

        private string mDependenceTemp;
        private KeyValueList<string, bool> mDependenceChecked;
        public Action AfterResultAdded
        {
            get;
            set;
        }

        public DependencesCreater( List<string> resultList, Action onResultAdded = null )
        {
            mABWaitingList = resultList;
            AfterResultAdded = onResultAdded;

            mDependenceChecked = new KeyValueList<string, bool>();
        }

        /// <summary>
        /// This reclaims the checked map and drops the list and callback; call it only when
        /// finished with this instance.
        /// </summary>
        public void Clean()
        {
            Utils.Reclaim( ref mDependenceChecked );
            mABWaitingList = null;
            AfterResultAdded = null;
        }

        public AssetBundlesManager Manager
        {
            get
            {
                return Singletons<AssetBundlesManager>.Instance;
            }
        }

        /// <summary>
        /// With no manifest loaded this does nothing. The root name itself is never added. For
        /// example, if A depends on B and C, and B on C: B and C are appended, then B and C are
        /// each expanded once, and the repeat C is skipped by AppendQueue.
        /// </summary>
        public void AddDependencies( string abName )
        {
            if ( Manager.ABManifest == null )
            {
                return;
            }
            var dependencies = Manager.ABManifest.GetAllDependencies( abName );
            var len = dependencies.Length;
            if ( len > 0 )
            {
                for ( var i = 0; i < len; i++ )
                {
                    mDependenceTemp = dependencies[ i ];
                    AppendQueue( ref mABWaitingList, ref mDependenceTemp );
                    if ( !mDependenceChecked.IsContainsKey( mDependenceTemp ) )
                    {
                        mDependenceChecked[ mDependenceTemp ] = true;
                        AddDependencies( mDependenceTemp );
                    }
                }
            }
        }

        /// <summary>
        /// A null list is ignored. IndexOf makes each duplicate check a linear scan, and the
        /// callback fires only for names actually added.
        /// </summary>
        public void AppendQueue( ref List<string> list, ref string relativePath )
        {
            if( list != null && list.IndexOf( relativePath ) == -1 )
            {
                list.Add( relativePath );
                if ( AfterResultAdded != null )
                {
                    AfterResultAdded();
                }
            }
        }

        /// <summary>
        /// Names already checked are appended but not expanded again, so clear this between
        /// unrelated root bundles.
        /// </summary>
        public void ResetDependenceChecked()
        {
            mDependenceChecked.Clear();
        }

    }
}
