/*
 * Data-only component carrying an index and two flags for a clickable object; it has no behaviour
 * of its own.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8
{
    public class PicBookGame_fs_8_ClickInfo : MonoBehaviour
    {
        public int index;
        public bool isLaba;
        public bool isCamera;
    }
}
