namespace Jalnera.Game
{
    /// <summary>
    /// 家长中心的一块设置：块名与其中单项（GetItemContent）的 id 范围
    /// </summary>
    public class PartContent
    {
    }
}
