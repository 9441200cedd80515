/*
 * Names the masking-mode value for transition pages as an integer constant.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 过渡页的遮罩方式(TransferViewProcessUnitUIArg.TransferType)
    /// </summary>
    public static class MaskingTypeEnum
    {
        public const int MIDDLE = 1;
    }
}
