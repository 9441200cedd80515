/*
 * Base MonoBehaviour for the video game type components. It exposes the scene references held in a
 * serialized VideoGame2ResList through read-only properties and supplies a delayed-action
 * coroutine. InitGameBody must run before the eraser routines of the subclasses, because it
 * records the starting position they restore.
 */
using UnityEngine;

namespace Jalnera.Game
{
    public class VideoGameTypeComponent : MonoBehaviour
    {
        [SerializeField]
        protected VideoGame2ResList m_VideoGame2ResList = null;
        public Transform heiBanCaTF;
        protected Vector3 heiBanCaOriginPos;

        public VideoGame2ResList videoGame2ResList
        {
            get
            {
                return m_VideoGame2ResList;
            }
            set
            {
                m_VideoGame2ResList = value;
            }
        }

        /// <summary>
        /// Returns this component's own GameObject, not the mainBody field of the resource list.
        /// </summary>
        public GameObject _mainBody {
            get {
                return this.gameObject;
            }
        }

        public GameObject sceneBg {
            get
            {
                // This getter and the sprite getters below read the serialized list on every
                // access, so replacing videoGame2ResList changes what they return.
                return m_VideoGame2ResList.sceneBg;
            }
        }

        public global::Game.Components.TenonGameFacade.VideoGame2.VideoGame2ResPhase resPhase { get; set; }

        public SpriteRenderer _letterPic
        {
            get
            {
                return m_VideoGame2ResList.letterPic;
            }
        }


        public SpriteRenderer _wordPic
        {
            get
            {
                return m_VideoGame2ResList.wordPic;
            }
        }

        public SpriteRenderer _wordNamePic
        {
            get
            {
                return m_VideoGame2ResList.wordNamePic;
            }
        }

        public SpriteRenderer _wordPic1
        {
            get
            {
                return m_VideoGame2ResList.wordPic1;
            }
        }
        public SpriteRenderer _wordPic2
        {
            get
            {
                return m_VideoGame2ResList.wordPic2;
            }
        }
        public SpriteRenderer _wordPic3
        {
            get
            {
                return m_VideoGame2ResList.wordPic3;
            }
        }

        public void InitGameBody()
        {
            // Vector3 is a struct, so this stores a snapshot of heiBanCaTF's world position; later
            // moves of heiBanCaTF do not change it.
            heiBanCaOriginPos = heiBanCaTF.position;
            sceneBg.SetActive(true);
            _mainBody.SetActive(true);
        }




        /// <summary>
        /// WaitForSeconds counts scaled game time, so a time scale of 0 holds func back. Callers
        /// must start this with StartCoroutine.
        /// </summary>
        protected System.Collections.IEnumerator DoSthWaitSomeTime(float time, System.Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }

    }
}
