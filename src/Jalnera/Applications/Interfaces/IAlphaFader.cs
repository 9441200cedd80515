namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A UI part whose alpha the UI system applies when it changes, unless a tween drives it.
    /// </summary>
    public interface IAlphaFader : IUI
    {
    }
}
