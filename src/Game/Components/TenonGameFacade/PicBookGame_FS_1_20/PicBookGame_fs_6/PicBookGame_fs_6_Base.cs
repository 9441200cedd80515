/*
 * Base MonoBehaviour for this game's scenes, holding a link to the resource phase and a coroutine
 * helper that runs an action after a delay in seconds.
 */
using System.Collections;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    public class PicBookGame_fs_6_Base : MonoBehaviour
    {
        public PicBookGame_fs_6_ResPhase resPhase;
        
        protected IEnumerator DoSthWaitSomeTime(float time, System.Action func)
        {
            yield return new WaitForSeconds(time);
            func.Invoke();
        }
    }
}
