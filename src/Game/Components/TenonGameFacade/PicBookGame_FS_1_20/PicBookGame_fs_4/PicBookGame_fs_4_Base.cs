/*
 * Base for the fs_4 scene components, holding the fs_4 resource phase reference and a coroutine
 * helper that runs an action once a delay has passed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_4
{
    public class PicBookGame_fs_4_Base : MonoBehaviour
    {
        //资源
        public PicBookGame_fs_4_ResPhase resPhase;
        /// <summary>
        /// Start this with StartCoroutine; the action runs on the first frame after the given
        /// number of seconds.
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }
    }
}
