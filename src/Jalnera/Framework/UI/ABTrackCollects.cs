/*
 * Keeps one record per view that pairs it with the AB name list passed in when it was loaded, so
 * the names can be looked up or dropped by view later. Views are matched with ==, and adding a
 * view that already has a record is ignored, so the first list stays in place.
 */
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.UI
{
    class ABTrack
    {
        public IView Target;
        public List<string> NameList;
    }
    public class ABTrackCollects : IDispose
    {
        private List<ABTrack> mLoadedABList = new List<ABTrack>();

        public void Dispose()
        {
            mLoadedABList.Clear();
        }

        public void AddLoadedABNames(IView view, List<string> abNameList)
        {
            if (!ContainABTarget(view))
            {
                mLoadedABList.Add(new ABTrack() { Target = view, NameList = abNameList });
            }
        }

        /// <summary>
        /// Returns the stored list object itself, or null when the view has no record.
        /// </summary>
        public List<string> GetABNameList(IView view)
        {
            for (int i = 0, len = mLoadedABList.Count; i < len; i++)
            {
                var at = mLoadedABList[i];
                if (at.Target == view)
                {
                    return at.NameList;
                }
            }
            return null;
        }

        public void RemoveABList(IView target)
        {
            mLoadedABList.RemoveAll(t => t.Target == target);
        }

        public bool ContainABTarget(IView view)
        {
            for (int i = 0, len = mLoadedABList.Count; i < len; i++)
            {
                if (mLoadedABList[i].Target == view)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
