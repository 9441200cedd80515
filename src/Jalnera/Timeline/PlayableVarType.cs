namespace Jalnera.Timeline
{
    /// <summary>
    /// Which value field of a PlayableVar holds its value.
    /// </summary>
    public enum PlayableVarType
    {
        Int,
        Float,
        Bool,
    }
}
