/*
 * Holds resources set in the Inspector: a list of entries, each with a source name, capital and
 * lowercase sprites and one audio clip, exposed read-only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    using System;

    public class Game_2Res : MonoBehaviour
    {
        /// <summary>
        /// Each entry pairs one source name with its two letter sprites and its clip.
        /// </summary>
        public List<Game_2_Resource> game_2_Resources;
    }

    [Serializable]
    public class Game_2_Resource
    {
        [SerializeField] private string m_SourceName = null;
        [SerializeField] private Sprite m_Capital = null;
        [SerializeField] private Sprite m_Lowercase = null;
        [SerializeField] private AudioClip m_AudioClips = null;

        public string SourceName => m_SourceName;
        public Sprite Capital => m_Capital;
        public Sprite Lowercase => m_Lowercase;
        public AudioClip AudioClips => m_AudioClips;
    }
}
