/*
 * Per-stone state and display: ShowStonePic hides every sprite in StoneSpriteList, then shows the
 * one at the given index, or for index 3 plays the Spine animation "4" once instead of showing a
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

namespace Game.Components.TenonGameFacade.ClickStone
{
    public class StoneInfo : MonoBehaviour
    {
        public int StoneType;
        public SpriteRenderer SpriteUnderStone;
        public SpriteRenderer SpriteUpperStone;
        public int spriteIndex;
        public string WordSoundName;
        public int ClickedTime;
        public List<SpriteRenderer> StoneSpriteList;
        public Vector3 OriginPos;
        public Vector3 TopPos;
        public bool IsCracked = false;

        public void ShowStonePic(int id)
        {
            for (int i = 0; i < StoneSpriteList.Count; i++)
            {
                StoneSpriteList[i].gameObject.SetActive(false);
            }

            // IsCracked lets the animation play only on the first call with 3; later calls with 3
            // just leave every sprite hidden.
            if (id == 3)
            {
                if (!IsCracked)
                {
                    SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation>();
                    skeletonAnimation.state.SetAnimation(0, "4",false).Complete += delegate
                    {
                        return;
                    };
                    IsCracked = true;
                }
            }
            else
            {
                // Any id other than 3 must be a valid index into StoneSpriteList.
                StoneSpriteList[id].gameObject.SetActive(true);
            }
            
        }

    }
}
