/*
 * Gives scene components a shared resPhase reference and a coroutine helper that waits the given
 * seconds of scaled game time, then invokes the action once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3
{
    public class PicBookGame_fs_3_Base : MonoBehaviour
    {
        public PicBookGame_fs_3_ResPhase resPhase;

        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func.Invoke();
        }
    }
}
