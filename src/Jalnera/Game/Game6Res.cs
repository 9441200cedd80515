/*
 * Game_6_Resource pairs a sentence and a word with their audio clip and sprites, and Game6Res
 * holds a list of them on a component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
namespace Jalnera.Game
{
    [System.Serializable]
    public class Game_6_Resource
    {
        public string sentence;

        public string word;

        public AudioClip sentenceAudio;

        public Sprite wordSprite;

        public Sprite contentSprite;
    }
    public class Game6Res : MonoBehaviour
    {
        public List<Game_6_Resource> game_6_Resources;
    }
}
