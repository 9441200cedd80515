/*
 * Holds a cell's right flag, two Spine animations and a word sprite; it has no behaviour of its
 * own.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Components.TenonGameFacade.VideoGame3
{
    public class HeiBanCellInfo : MonoBehaviour
    {
        public bool isRight;
        public SkeletonAnimation paperAni;
        public SkeletonAnimation duiCuoAni;
        public SpriteRenderer wordPic;
    }
}
