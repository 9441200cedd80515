namespace Jalnera.Timeline
{
    /// <summary>
    /// One entry of a SwitchItemList, set in the inspector.
    /// </summary>
    [System.Serializable]
    public class SwitchItem
    {
    }
}
