/*
 * Shared base for the picture-book scene objects: each keeps a reference to the resource phase and
 * can run a callback after a delay through a coroutine.
 */
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8
{
    public class PicBookGame_fs_8_Base : MonoBehaviour
    {
        public PicBookGame_fs_8_ResPhase resPhase;

        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }
    }
}
