namespace Jalnera.Game
{
    /// <summary>
    /// 轮播图一页的数据；轮播项按自己的具体类型读取
    /// </summary>
    public interface ICarouselData
    {
    }
}
