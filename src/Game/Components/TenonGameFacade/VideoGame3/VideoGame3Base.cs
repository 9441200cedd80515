/*
 * Base component holding a resource phase and a main body reference, with two helpers: a coroutine
 * that calls an action after a delay in seconds, and a sound player that takes a SoundNotice from
 * the pool, starts a clip by name and returns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame3
{
    public class VideoGame3Base : MonoBehaviour
    {
        public VideoGame3ResPhase resPhase;
        public GameObject mainBody;
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }

        public void PlaySound(string wordSoundName)
        {
            var sndNotice = Pooling<SoundNotice>.From();
            sndNotice.PlayAudio(wordSoundName);
            Pooling<SoundNotice>.To(sndNotice);
        }
    }
}
