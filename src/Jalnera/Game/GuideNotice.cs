namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;

    /// <summary>
    /// Notice that carries which guide to show.
    /// </summary>
    public class GuideNotice : Notice
    {
        public int GuideType { set; get; }
    }
}
