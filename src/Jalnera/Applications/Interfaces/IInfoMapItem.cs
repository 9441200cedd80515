namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// An entry of an InfosMapper: keyed by its name, and told its position in the list.
    /// </summary>
    public interface IInfoMapItem<KeyT>
    {
        KeyT GetInfoName();

        int GetInfoIndex();

        void SetInfoIndex(int value);
    }
}
