/*
 * Inspector data on a clickable object: ID, word picture renderer and sound name.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.CatchToy
{
    public class CatchInfo : MonoBehaviour
    {
        public int ID;

        public SpriteRenderer WordPic;

        public string WordSoundName;
    }
}
