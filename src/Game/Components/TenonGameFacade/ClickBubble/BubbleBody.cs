/*
 * Drives one pooled bubble. Until it is clicked, it keeps drifting by getting a random push
 * whenever it stops or hits something. When popped, it tilts, fades and sinks its word sprite,
 * plays its word sound, and returns itself to the bubble pool once the two-second move ends. The
 * spawning phase sets wordSoundName and the sprite before any click.
 */
using UnityEngine;
using DG.Tweening;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Cores;
using Spine.Unity;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;

namespace Game.Components.TenonGameFacade.ClickBubble
{
    public class BubbleBody : MonoBehaviour
    {
        public SkeletonAnimation spineAni_Bubble;
        public SpriteRenderer worldSprie;
        public string wordSoundName;

        /// <summary>
        /// Taken in Start, so Update and the collision handler expect the object to carry a
        /// Rigidbody.
        /// </summary>
        Rigidbody mRigidbody;

        public bool isClick;

        public AnimationCurve animationCurve;

        // Start is called before the first frame update
        void Start()
        {
            mRigidbody = GetComponent<Rigidbody>();
        }

        // Update is called once per frame
        void Update()
        {
            if (isClick)
                return;
            // Only an exact zero velocity triggers a new push; a bubble that is merely slow is
            // left alone.
            if (mRigidbody.velocity == Vector3.zero)
            {
                AddForceToBubble();
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Only bubble-on-bubble hits play the sound, but every collision gets a fresh push.
            if (collision.gameObject.tag == "PaoPao")
            {
                "PlayAudio".Var<string>("game_02_ball_hit_eachother").Var<bool>(false).VarEmpty<System.Action>().Var<int>(1).VarEnd<ISoundNotice>("SoundNotice", null, false);
            }
            AddForceToBubble();
        }


        private void AddForceToBubble()
        {
            // Unity's integer Range excludes the upper bound, so each axis gets a whole number
            // from -35 to 34.
            float forcex = Random.Range(-35, 35);
            float forcey = Random.Range(-35, 35);
            mRigidbody.AddForce(forcex, forcey, 0f);
        }

        public void PlayBaozhaAni()
        {
            // Setting isClick stops Update from pushing the bubble again while it plays out.
            isClick = true;
            mRigidbody.velocity = Vector3.zero;
            // The integers -10 to 9 give an even split between tilting left and tilting right.
            if (Random.Range(-10, 10) >= 0)
            {
                worldSprie.transform.DORotate(new Vector3(0, 0, 15), 0.5f);
            }
            else
            {
                worldSprie.transform.DORotate(new Vector3(0, 0, -15), 0.5f);
            }

            worldSprie.DOFade(0, 2).SetEase(animationCurve);                    
            // The sprite sinks one unit below the bubble, e.g. from y 3 to y 2, over the same two
            // seconds as the fade.
            Vector3 finalPos = new Vector3(transform.position.x, transform.position.y -1, transform.position.z);
            worldSprie.transform.DOMove(finalPos, 2, false).SetEase(animationCurve).onComplete = delegate 
            {
                Singletons<GameObjectPoolManager>.Instance.ToPool(Consts.POOL_ASSET_CLICK_BUBBLES, this);
            };

            spineAni_Bubble.state.SetAnimation(0, "paopao-stand", false);


            SoundNotice notice = Pooling<SoundNotice>.From();
            notice.PlayAudio(wordSoundName, false);
            Pooling<SoundNotice>.To(notice);       
        }
    }
}
