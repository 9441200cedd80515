/*
 * None has the value 0, which is what a field left unset in the Inspector holds.
 */
namespace Jalnera.Applications.UI
{
    /// <summary>
    /// 特效类型: 在Inspector中选择, 决定EffectCreaterInfo创建哪种EffectCreater及使用哪份EffectInfo
    /// </summary>
    public enum EffectCreaterType
    {
        None,
        Scale,
        Rotate,
        Position,
        RectSize,
        RectPosition,
        DOTween,
        Alpha,
        Color,
    }
}
