namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;

    /// <summary>
    /// Notice that carries which guide to show.
    /// </summary>
    public class GuideNotice : Notice
    {
        /// <summary>
        /// Guide shown once the free lesson has been received.
        /// </summary>
        public const int GUIDE_FREE_COURSE = 1;

        public int GuideType { set; get; }
    }
}
