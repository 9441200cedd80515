/*
 * Unity component that holds Inspector-set data for a bird: a click flag, two sprite renderers, a
 * Spine animation, a sound name and three integer timings.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.Stage_2
{
    public class Bird : MonoBehaviour
    {
        /// <summary>
        /// Starts true unless the scene or prefab stores another value for it.
        /// </summary>
        public bool canClick = true;
        public SpriteRenderer wordSpite;
        public SpriteRenderer wordSprite2;
        public SkeletonAnimation ball;
        public string ballWordSoundName;

        public int time1;
        public int time2;
        public int time3;

        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
