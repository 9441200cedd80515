/*
 * Each page layout implements this contract, so the game can set up a page, pass clicks to it and
 * reveal the answer without knowing which layout it is.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    /// <summary>
    /// 绘本游戏 1 的一种页面版式：翻到上页(SetPageUp)或下页(SetPageDown)时按题目数据布置，
    /// 点击答案和显示正确答案
    /// </summary>
    public interface IPicBookGame_1_Page_Type
    {
        void SetPageUp(PicGame1Data data);

        void SetPageDown(PicGame1Data data);

        void ClickAns(GameObject go);

        void ShowRightAns();
    }
}
