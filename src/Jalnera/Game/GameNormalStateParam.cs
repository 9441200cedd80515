using System.Collections.Generic;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 进入普通游戏状态的参数：视频课页面、游戏流程数据和已载入的游戏
    /// </summary>
    public class GameNormalStateParam : MissionFSMParam
    {
        /// <summary>
        /// 已载入的所有游戏
        /// </summary>
        public ICollection<GameFoundation> allGameFoundationList;

        /// <summary>
        /// 视频课页面，游戏时隐藏
        /// </summary>
        public UIPage videoGamePage;

        /// <summary>
        /// 视频课的游戏流程数据
        /// </summary>
        public ILessonVideoFlowDataOperater gameFlowDataOperater;

        /// <summary>
        /// 是否体验课
        /// </summary>
        public bool isExperience;

        /// <summary>
        /// 游戏是否已初始化（复习时决定是否等 GameInited）
        /// </summary>
        public bool isInit;

        /// <summary>
        /// 游戏 id
        /// </summary>
        public int gameID;

        public override void Revert()
        {
            base.Revert();
            allGameFoundationList = null;
            videoGamePage = null;
            gameFlowDataOperater = null;
            isExperience = false;
            isInit = false;
            gameID = 0;
        }
    }
}
