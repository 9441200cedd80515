/*
 * Base for the scenes that the fs_2 game phase switches between. It holds the resource phase and a
 * coroutine that waits the given seconds before running a callback, and a second component tags
 * clickable objects with an index and flags.
 */
using Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2
{
    public class PicBookGame_fs_2_Base : MonoBehaviour
    {
        public PicBookGame_fs_2_ResPhase resPhase;
        // 延迟执行函数
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }
    }

    public class PicBookGame_fs_2_ClickInfo : MonoBehaviour
    {
        public int index;
        public bool isLaba;
        public bool isCamera;
    }
}
