/*
 * Drives one letter card that drops into place. Init records the card's resting local pose, finds
 * its sprite renderers, ClickResult, collider and rigidbody, and sizes the child word sprite. Fall
 * tweens the card back to that resting pose. When the tween ends, OpenPhysics plays a drop sound
 * and hands the card to physics. SetTF restores the recorded pose so the card can be laid out
 * again. The isWhale flag set by Fall chooses between the two sets of drop sounds, both on landing
 * and on later layer 8 collisions.
 */
using Jalnera.Framework.ObjectPool;
using Jalnera.Game;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using DG.Tweening;

namespace Jalnera.Game
{
    public class CrabCard : MonoBehaviour
    {
        public string wordName;
        /// <summary>
        /// Position of the card in its group's list. The init phase sets it only for pickable cards
        /// and checks it against the second target's index list when judging a pick.
        /// </summary>
        public int cardIndex { get; set; }
        /// <summary>
        /// Only cards with isPick set receive an index, a letter and an answer entry; the others
        /// just fall with the group.
        /// </summary>
        public bool isPick = true;
        /// <summary>
        /// Init handles only the values 1 and 2; any other value leaves the word sprite's scale as
        /// it is.
        /// </summary>
        public int size = 1;//卡片缩放尺寸，1代表大，2代表小
        public SpriteRenderer show { get; set; }
        public SpriteRenderer word;
        public AudioClip wordAudio;
        /// <summary>
        /// Uniform scale given to the word sprite when size is 1.
        /// </summary>
        public float wordSize = 0.7f;

        /// <summary>
        /// Resting pose recorded by Init; Fall moves the card back to initPos, and SetTF restores
        /// all three values.
        /// </summary>
        public Vector3 initPos;
        public Quaternion initRot;
        public Vector3 initScale;
        public ClickResult clickResult { get; set; }
        public Collider cardCollider { get; set; }
        public Rigidbody cardRigidbody { get; set; }

        public void Init()
        {
            // Recorded before the init phase lifts the card 10 units up, so Fall lands it back on
            // this spot.
            initPos = transform.localPosition;
            initRot = transform.localRotation;
            initScale = transform.localScale;
            gameObject.SetActive(true);

            // Each lookup runs only while its reference is unset, so calling Init again keeps the
            // earlier references. The size branches below need word to be found, either here or
            // through the inspector.
            if (word == null)
            {
                Transform wordTF = transform.Find("word");
                if (wordTF != null)
                {
                    word = wordTF.GetComponent<SpriteRenderer>();

                }

            }

            if (show == null)
            {
                show = GetComponent<SpriteRenderer>();
            }
            if (clickResult == null)
            {
                clickResult = GetComponent<ClickResult>();
            }
            if (cardCollider == null)
            {
                cardCollider = GetComponent<Collider>();
            }
            if (cardRigidbody == null)
            {
                cardRigidbody = GetComponent<Rigidbody>();
            }

            // Small cards stretch the word to suit the card's orientation: a z angle near 0 gives
            // 1.2 by 0.6, and near 90 the two swap. eulerAngles reports 0 to 360, so a card turned
            // -90 reads 270, matches neither case and keeps its scale.
            if (size == 2)
            {
                if (Mathf.Abs(transform.rotation.eulerAngles.z) < 0.1f)
                {
                    word.transform.localScale = new Vector3(1.2f, 0.6f, 1.2f);
                }
                else if (Mathf.Abs(transform.rotation.eulerAngles.z - 90) < 0.1f)
                {
                    word.transform.localScale = new Vector3(0.6f, 1.2f, 1.2f);
                }
            }
            else if (size == 1)
            {
                word.transform.localScale = new Vector3(wordSize, wordSize, wordSize);
            }


        }

        public void Fall(AnimationCurve fallCurve,bool _isWhale)
        {
            // A 0.4 s move shaped by the supplied curve. The collider and the dynamic rigidbody
            // stay off until OnComplete calls OpenPhysics.
            transform.DOLocalMove(initPos, 0.4f).SetEase(fallCurve).OnComplete(OpenPhysics);
            isWhale = _isWhale;
        }

        private bool isWhale = false;
        public void OpenPhysics()
        {
            if (!isWhale)
            {
                PlayGameAudio("game7_drop_01");
            }else
            {
                PlayGameAudio("game_whale_drop_01");
            }
            // Physics is switched on only after the tween lands, so the rigidbody does not act
            // against the move.
            cardCollider.enabled = true;
            cardRigidbody.isKinematic = false;
        }

        public void PlayGameAudio(string _audioName)
        {
            // Takes a pooled notice, plays the sound by name and returns the notice to the pool
            // straight away.
            SoundNotice notice = Pooling<SoundNotice>.From();
            notice.PlayAudio(_audioName);
            Pooling<SoundNotice>.To(notice);
        }

        public void SetTF()
        {
            transform.localPosition = initPos;
            transform.localRotation = initRot;
            transform.localScale = initScale;
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Only contacts with objects on layer 8 play the impact sound; contacts with other
            // layers make no sound.
            if (collision.gameObject.layer == 8)
            {
                if (!isWhale)
                {
                    PlayGameAudio("game7_drop_02");
                }
                else
                {
                    PlayGameAudio("game_whale_drop_02");
                }//落地砸中地板音效
            }
        }
    }
}
