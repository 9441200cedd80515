/*
 * Holds widget name constants, one of them taken from Consts.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 小部件名
    /// </summary>
    public static class WidgetName
    {
        public const string GAMEUICOMPONENT_WIDGET = "GameUIComponentWidget";
        public const string LESSONS_DESC = Consts.UI_WIDGET_LESSONS_DECS;
    }
}
