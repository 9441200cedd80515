/*
 * MonoBehaviour base that gives subclasses a resource-phase reference and a coroutine helper,
 * which waits the given seconds and then calls a callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    public class PicBookGame_fs_5_Base : MonoBehaviour
    {
        public PicBookGame_fs_5_ResPhase resPhase;

        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }
    }
}
