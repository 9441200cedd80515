namespace Jalnera.Applications.UI
{
    /// <summary>
    /// The data of one item of a list (a card, a lesson cell); what it holds is up to the list.
    /// </summary>
    public interface IItemData
    {
    }
}
