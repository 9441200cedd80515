/*
 * Carries a list of course ids through ICourseData.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Tools;

    public class NetCourseNotice : Notice ,ICourseData
    {
        public override void Revert()
        {
            base.Revert();
            // Copies the property into a local because Reclaim takes a ref argument, which a
            // property can't supply. The property itself keeps its value.
            string[] courseIDs = CourseIDs;
            Utils.Reclaim(ref courseIDs, true);
        }

        public string[] CourseIDs { set; get; }
    }
}
