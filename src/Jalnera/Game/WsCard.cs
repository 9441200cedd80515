namespace Jalnera.Game
{
    /// <summary>
    /// 孩子卡包里的一张单词卡（服务器的 en_child_bags_id 与 bag_item_id）
    /// </summary>
    public class WsCard
    {
        public int m_ChildBagsId;
        public string m_CardId;
    }
}
