namespace Jalnera.Timeline
{
    /// <summary>
    /// A function block of a timeline, named as the source of the actions it sends
    /// (PlayableFuncBlockNotice).
    /// </summary>
    public interface IPlayableFuncBlock
    {
    }
}
