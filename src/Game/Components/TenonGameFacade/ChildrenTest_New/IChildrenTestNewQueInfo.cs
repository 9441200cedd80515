using System;

namespace Game.Components.TenonGameFacade.ChildrenTest_New
{
    /// <summary>
    /// 新版孩子测评的一种题目页：按题目内容初始化，播放提示音后打开答题
    /// </summary>
    public interface IChildrenTestNewQueInfo
    {
        /// <summary>
        /// 按配置中的题目内容显示本页
        /// </summary>
        void Init(string val);

        /// <summary>
        /// 喇叭动画：true 播放时循环扩散，false 静止
        /// </summary>
        void ControlLabaAni(bool open);

        void PlaySound(string s, bool showAni = false, Action callBack = null);

        /// <summary>
        /// 游戏结束，之后的回调不再生效
        /// </summary>
        void GameCancel();
    }
}
