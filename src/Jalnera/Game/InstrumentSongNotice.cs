/*
 * Notice carrying an audio source, whether to duck other sounds, and whether it is background.
 */
using Jalnera.Framework.Cores.Notices;
using UnityEngine;

namespace Jalnera.Game
{
    public class InstrumentSongNotice : Notice
    {
        public AudioSource audioSource { get; set; }

        public bool IsChangedSound { get; set; }

        public bool IsBg { get; set; }
    }
}
