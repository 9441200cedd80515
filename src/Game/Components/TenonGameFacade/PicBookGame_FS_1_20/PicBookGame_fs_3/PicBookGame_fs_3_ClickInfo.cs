/*
 * Data component whose item index and two flags input handlers read off the object they hit.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3
{
    public class PicBookGame_fs_3_ClickInfo : MonoBehaviour
    {
        public int index;
        public bool isLaba;
        public bool isCamera;
    }
}
