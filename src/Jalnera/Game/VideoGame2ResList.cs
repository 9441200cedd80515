/*
 * Serializable group of scene references: a main body, a background and six sprite renderers, read
 * by VideoGameTypeComponent through its properties.
 */
using UnityEngine;

namespace Jalnera.Game
{
    [System.Serializable]
    public class VideoGame2ResList
    {
        public GameObject mainBody;
        public GameObject sceneBg;
        public SpriteRenderer letterPic;
        public SpriteRenderer wordPic;
        public SpriteRenderer wordNamePic;
        public SpriteRenderer wordPic1;
        public SpriteRenderer wordPic2;
        public SpriteRenderer wordPic3;
    }
}
