/*
 * Base for the scene scripts: exposes the resource phase that holds pictures and sounds, plus a
 * coroutine helper that calls an action after a delay in seconds.
 */
using System.Collections;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_9_Base : MonoBehaviour
    {
        public PicBookGame_fs_9_ResPhase resPhase;

        protected IEnumerator DoSthWaitSomeTime(float time, System.Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }
    }
}
