/*
 * Component that stores an index and two flags on an interactive object, for input handlers to
 * read.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    public class PicBookGame_fs_5_ClickInfo : MonoBehaviour
    {
        public int index;
        public bool isLaba;
        public bool isCamera;
    }
}
