/*
 * Holds a named, inspector-filled list of ViewProcessUIInfo entries and loads it into a
 * string-keyed InfosMapper. The mapper and collection name are then passed on through the
 * AddViewProcessMapper Var/VarEnd chain. InitViewProcess must run before ViewProcessMapper is
 * used. EnterViewProcess and ExitViewProcess pass only the collection name and a process name on
 * the same chain, so the lookup happens wherever that mapper was registered. Dispose announces the
 * removal and reclaims the serialized list.
 */
using Jalnera.Applications.Data;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    [System.Serializable]
    public class GameViewProcessCollection : IDispose
    {
        [SerializeField]
        private string m_CollectionName;

        [SerializeField]
        private List<ViewProcessUIInfo> m_DataSource;

        public void InitViewProcess()
        {
            // The first call creates the mapper. Later calls clear and refill the same instance,
            // so callers holding the mapper still see the current entries.
            if (ViewProcessMapper == null)
            {
                ViewProcessMapper = new InfosMapper<string, ViewProcessUIInfo>();
            }
            else
            {
                ViewProcessMapper.Dispose();
            }
            ViewProcessMapper.Init(m_DataSource);
            "AddViewProcessMapper".Var(m_CollectionName).Var(ViewProcessMapper).VarEnd("Notice");
        }

        public void Dispose()
        {
            "RemoveViewProcessMapper".Var(m_CollectionName).VarEnd("Notice");
            // Only the source list is reclaimed here; ViewProcessMapper itself is left as it is.
            Utils.Reclaim(ref m_DataSource, true, false);
        }

        public void EnterViewProcess(string viewProcessName)
        {
            "EnterViewProcess".Var(m_CollectionName).Var(viewProcessName).VarEnd("Notice");
        }

        public void ExitViewProcess(string viewProcessName)
        {
            "ExitViewProcess".Var(m_CollectionName).Var(viewProcessName).VarEnd("Notice");
        }

        public InfosMapper<string, ViewProcessUIInfo> ViewProcessMapper { get; private set; }
    }

    
    /// <summary>
    /// One mapper entry: the InfoBinder base data plus the view process component it binds to.
    /// </summary>
    [System.Serializable]
    public class ViewProcessUIInfo : InfoBinder, IDispose
    {
        public Applications.View.ViewProcessComponent viewProcess;
        public override void Dispose()
        {
            base.Dispose();
            viewProcess = null;
        }
    }
}
