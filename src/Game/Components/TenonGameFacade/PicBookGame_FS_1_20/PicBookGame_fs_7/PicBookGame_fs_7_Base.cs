/*
 * Shared MonoBehaviour base that holds the resource phase reference and a coroutine helper that
 * runs a callback after a delay in seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
    public class PicBookGame_fs_7_Base : MonoBehaviour
    {
        public PicBookGame_fs_7_ResPhase resPhase;
        
        protected IEnumerator DoSthWaitSomeTime(float time , Action func)
        {
            yield return  new WaitForSeconds(time);
            func.Invoke();
        }
    }
}
