namespace Jalnera.Game
{
    /// <summary>
    /// 家长中心的一条文字（IParentConfig[id] 的来源）
    /// </summary>
    public class ParentContent
    {
        public string Text;
    }
}
