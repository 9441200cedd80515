/*
 * Single shared instance that carries custom-shot parameters; AdmireModeShotAnimation fills its
 * id, wait-time and skeleton-id lists and its skeleton list before handing the object to
 * CustomShot.Init.
 */
using Jalnera.Framework.Tools;
using System.Collections.Generic;

namespace Jalnera.Game
{
    public class CustomShotData : Singletons<CustomShotData>
    {
        /// <summary>
        /// 自定义动画开始前是否显示背景
        /// </summary>
        public bool isShowRole;

        /// <summary>
        /// 要创建的机器人配置队列
        /// </summary>
        private List<RoleInstrumentController> mSkeletons;
        public List<RoleInstrumentController> Skeletons
        {
            // Created on first read, and again after being set to null, so reads never return
            // null.
            get
            {
                if (mSkeletons == null)
                {
                    mSkeletons = new List<RoleInstrumentController>();
                }
                return mSkeletons;
            }
            set { mSkeletons = value; }
        }

        /// <summary>
        /// 要播放的自定义小动画的id列队
        /// </summary>
        public List<string> shotIdList = new List<string>();
        /// <summary>
        /// 要播放的自定义小动画的等待时间列队
        /// </summary>
        public List<float> shotWaitTimeList = new List<float>();
        /// <summary>
        /// 与自定义小动画进行搭配的机器人的队列
        /// </summary>
        public List<string> shotSkelrtonIdList = new List<string>();
    }
}
