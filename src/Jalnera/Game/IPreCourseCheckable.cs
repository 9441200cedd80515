/*
 * Disposable check that answers whether course information should be updated.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IPreCourseCheckable: IDispose
    {
        /// <summary>
        /// 是否需要更新课程信息
        /// </summary>
        /// <returns></returns>
        bool ShouldUpdatePreCouse();
    }
}
