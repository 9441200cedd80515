/*
 * Course tally as a struct: total and learned counts plus a float progress.
 */
namespace Jalnera.Game
{
    public struct CourseCountInfo
    {
        public int total;
        public int learned;
        public float progress;
    }
}
