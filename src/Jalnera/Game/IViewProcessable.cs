using Jalnera.Applications.View;

namespace Jalnera.Game
{
    /// <summary>
    /// An item whose entry and exit are played by its own view process.
    /// </summary>
    public interface IViewProcessable
    {
        /// <summary>
        /// The view process that plays EnterView and ExitView for this item.
        /// </summary>
        ViewProcessComponent ItemViewProcess { get; }
    }
}
