/*
 * Slides the object along local x to -5 and back, forever. Start falls back to this object's own
 * transform, and SetSpeedBased makes animSpeed a speed in units per second rather than a duration.
 */
using DG.Tweening;
using UnityEngine;

namespace Jalnera.Game
{
    public class WaterAnim : MonoBehaviour
    {
        private Transform water;
        public float animSpeed;
        private void Start()
        {
            if (water == null)
            {
                water = transform;
            }

            StartAnim();
        }

        private void StartAnim()
        {
            water.DOLocalMoveX(-5f, animSpeed).SetSpeedBased().SetLoops(-1, LoopType.Yoyo);
        }
    }
}
