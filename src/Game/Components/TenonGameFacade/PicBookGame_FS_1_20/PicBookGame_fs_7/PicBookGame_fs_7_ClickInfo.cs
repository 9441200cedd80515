/*
 * Tags a clickable object with its list index and two flags that click handlers can check.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
    public class PicBookGame_fs_7_ClickInfo : MonoBehaviour
    {
        public int index;
        public bool isLaba;
        public bool isCamera;
    }
}
