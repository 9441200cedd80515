/*
 * Enumerates the draggable shapes with fixed integer values, where 0 means no shape.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 形状 id（拖形状游戏的形状标记，引导按整数读取）
    /// </summary>
    public enum ShapeId
    {
        None = 0,
        Triangle = 1,
        Square = 2,
        Rectangle = 3,
        Circle = 4,
        Parallelogram = 5,
        Trapezoid = 6,
    }
}
