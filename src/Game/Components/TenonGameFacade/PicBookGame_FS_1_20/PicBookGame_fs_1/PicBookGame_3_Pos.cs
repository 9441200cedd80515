/*
 * Three positions with the default values 0, 1 and 2 in the order left, middle, right.
 */
namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    /// <summary>
    /// 点击物体所在的位置（左、中、右），决定播放哪一侧的动画
    /// </summary>
    public enum PicBookGame_3_Pos
    {
        left,
        middle,
        right,
    }
}
