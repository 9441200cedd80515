using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 首页右侧轮播图一页的数据：内容与小图
    /// </summary>
    public class MainestCarouseData : ICarouselData
    {
        /// <summary>
        /// 这一页的内容（图片、视频或公告）
        /// </summary>
        public CarouselValue carouselValue;

        /// <summary>
        /// 小图
        /// </summary>
        public Sprite littleSprite;
    }
}
