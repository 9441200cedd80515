/*
 * Holds the entity system name constant for the UI system.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 实体系统名
    /// </summary>
    public static class SystemConstant
    {
        public const string UISYSTEM = "UISystem";
    }
}
