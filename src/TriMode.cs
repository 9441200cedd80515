/// <summary>
/// How TriCollider lays its boxes over the sprite.
/// </summary>
public enum TriMode
{
    /// <summary>
    /// Stepped right triangle.
    /// </summary>
    Normal,
    /// <summary>
    /// Triangle with its apex centred, pointing down.
    /// </summary>
    CenterDown,
    /// <summary>
    /// Triangle with its apex centred, pointing right.
    /// </summary>
    CenterRight,
    Parallelogram,
    Trapezoid,
    Circle,
}
