/*
 * Lists four pages in a fixed order, numbered 0 to 3 by default.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 页面名（以枚举名作为页面名）
    /// </summary>
    public enum UINames
    {
        LoginPage,
        ParentUnlockPage,
        ConfirmPayPage,
        CashBackRulesPage,
    }
}
