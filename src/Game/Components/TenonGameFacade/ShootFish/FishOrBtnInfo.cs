/*
 * Data for fish and answer buttons; ShootFishPhase reads IsFish, ID, WordPic, WordSoundName and Gu
 * from it.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.ShootFish
{
    public class FishOrBtnInfo : MonoBehaviour
    {
        public bool IsFish = false;
        public SpriteRenderer WordPic;
        public int ID;
        public string WordSoundName;
        public GameObject Gu;
        private void Start()
        {

        }

        private void Update()
        {

        }
    }

}
