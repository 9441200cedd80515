namespace Jalnera.Game
{
    /// <summary>
    /// 家长中心的设置面板；由它打开的页面（商店、签到、宝贝信息）据此知道自己来自家长中心
    /// </summary>
    public class ParentSetting : IParentCenter
    {
        public override float Height { get { return RectTrans.rect.height; } }

        public override float Width { get { return RectTrans.rect.width; } }
    }
}
