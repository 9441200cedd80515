/*
 * Child course progress operator: SetProxy binds a ProxyEnMissions, and lists of
 * ChildCourseProgressInfo are added and read back per int level.
 */
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface ICourseProgressDataOperater : IDataOperater,IDispose
    {
        void SetProxy(ProxyEnMissions proxy);

        void AddChildCourseProgressData(int level, List<ChildCourseProgressInfo> list);

        List<ChildCourseProgressInfo> GetChildCourseProgressData(int level);
    }
}
