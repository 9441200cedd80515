/*
 * Processable view item that updates its content from an IItemData.
 */
using Jalnera.Applications.UI;
using Jalnera.Applications.View;

namespace Jalnera.Game
{
    public interface IPageListItemRenderer : IViewProcessable
    {
        void UpdateContent(IItemData target);
    }
}
