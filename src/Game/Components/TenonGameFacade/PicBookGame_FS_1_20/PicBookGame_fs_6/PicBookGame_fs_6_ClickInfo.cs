/*
 * Marker data on a clickable object: the resource index it stands for, plus flags for special
 * buttons.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    public class PicBookGame_fs_6_ClickInfo : MonoBehaviour
    {
        public int index;

        public bool isLaba;

        public bool isCamera;
    }
}
