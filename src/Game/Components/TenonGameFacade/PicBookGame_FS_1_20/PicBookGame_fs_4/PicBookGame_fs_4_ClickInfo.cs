/*
 * Per-object data that click handlers read: an index plus the isLaba and isCamera flags.
 */
using UnityEngine;
/// <summary>
/// 对应每个节点的附加属性 具体根据游戏情况来设定
/// </summary>
namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_4
{
    public class PicBookGame_fs_4_ClickInfo : MonoBehaviour
    {
        public int index;
        public bool isLaba;
        public bool isCamera;
    }
}
