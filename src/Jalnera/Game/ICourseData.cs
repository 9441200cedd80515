/*
 * Holds the CourseIDs string array, which is set as a whole.
 */
namespace Jalnera.Game
{
    public interface ICourseData
    {
        string[] CourseIDs { get; set; }
    }
}
