/*
 * Serializable record of one course image, holding its small and share picture addresses and its
 * index.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 学习记录里一张课程图片（小图与分享图）
    /// </summary>
    [System.Serializable]
    public class CourseStatuImage
    {
        public string small_pic;
        public string share_pic;
        /// <summary>
        /// 图片序号，同序号的图片互相补齐缺的地址
        /// </summary>
        public int img_index;
    }
}
