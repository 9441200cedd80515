/*
 * Callback signature for a level item click, receiving that item's int id.
 */
namespace Jalnera.Game
{
    public delegate void ClickLevelItem(int id);
}
