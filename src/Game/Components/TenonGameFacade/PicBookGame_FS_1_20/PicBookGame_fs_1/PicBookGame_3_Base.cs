/*
 * Base for the PicBookGame_3 scenes: it holds the shared resPhase link and a coroutine that waits
 * a given number of seconds and then invokes a callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    public class PicBookGame_3_Base : MonoBehaviour
    {
        public PicBookGame_3_ResPhase resPhase;
        
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func.Invoke();
        }
    }
}
