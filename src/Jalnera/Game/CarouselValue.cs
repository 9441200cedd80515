using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A single carousel entry. carouselValueType picks which of imgUrl, videoUrl, txtContent or
    /// the AB names gets used, and carouselResType picks AB or external loading.
    /// </summary>
    public struct CarouselValue
    {
        /// <summary>
        /// 轮播类型
        /// </summary>
        public CarouselValueType carouselValueType;

        /// <summary>
        /// 轮播资源类型
        /// </summary>
        public CarouselResType carouselResType;

        /// <summary>
        /// ABName
        /// </summary>
        public string abName;

        /// <summary>
        /// subABName
        /// </summary>
        public string subAbName;

        /// <summary>
        /// 轮播图片地址
        /// </summary>
        public string imgUrl;

        /// <summary>
        /// 轮播视频地址
        /// </summary>
        public string videoUrl;

        /// <summary>
        /// 轮播文本内容
        /// </summary>
        public string txtContent;
    }
}
