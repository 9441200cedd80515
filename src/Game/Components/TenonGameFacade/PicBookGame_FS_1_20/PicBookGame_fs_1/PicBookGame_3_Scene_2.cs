/*
 * Runs a drag-to-match scene over four words: a carrier holds one word picture, and the player
 * drags it onto that word's slot in quePicList2. A drop within 0.8 units snaps it in, plays the
 * word's sound and raises the phase's running score; a miss puts it back and resets the score to
 * 0. After a match the next carrier slides in from the out position as the old one slides off and
 * is destroyed; after the fourth, the phase changes scene. GetRealIndex hands out each word once,
 * in random order.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    public class PicBookGame_3_Scene_2 : PicBookGame_3_Base,IPicBookGame_3_Scene
    {
        public PicBookGame_3_GamePhase gamePhase;
        public List<SpriteRenderer> quePicList2;
        public List<GameObject> transferList2;
        public List<SpriteRenderer> boxPicList2;
        public GameObject transferGo;
        public Transform transferParent;

        private SpriteRenderer _curreSr;
        private Vector3 _spriteOriginPos;
        private Vector3 _inPos;
        private Vector3 _outPos;
        private bool _canDrag;

        private GameObject _curreTransfer;

        private int _rightNum;
        /// <summary>
        /// Word indices not yet used; Init and the three Transfer calls take all four.
        /// </summary>
        private List<int> _idList = new List<int>() { 0, 1, 2, 3 };
        private string _curreSoundName;

        public void Init()
        {
            for (int i = 0; i < quePicList2.Count; i++)
            {
                quePicList2[i].sprite = resPhase.resList[i].wordSpriteLine;
            }

            // The first two templates only mark the in and out positions; the first is hidden, and
            // play uses copies.
            _inPos = transferList2[0].transform.position;
            _outPos = transferList2[1].transform.position;
            transferList2[0].SetActive(false);

            int realIndex = GetRealIndex();
            GameObject curreTransfer = GameObject.Instantiate(transferGo, transferParent, true);
            curreTransfer.transform.position = _inPos;
            curreTransfer.transform.GetChild(0).GetChild(0).GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[realIndex].wordSprite;
            _curreSoundName = resPhase.resList[realIndex].wordSound.name;
            _curreTransfer = curreTransfer;
            _curreSr = quePicList2[realIndex];
            // The picture's starting point, where a missed drop puts it back.
            _spriteOriginPos = curreTransfer.transform.GetChild(0).GetChild(0).GetComponentInChildren<SpriteRenderer>().transform.position;
            _canDrag = true;
        }
        public void Click(InputData arg0)
        {

        }
        public void Drag(InputData arg0)
        {
            // Dragging is blocked from a match until the next carrier has arrived.
            if (!_canDrag) return;
            if (arg0.target == null)
                return;

            arg0.target.position = arg0.position;
            // Order 6 lifts the dragged picture above the others; DragEnd puts it back to 5.
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 6;
        }
        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
                return;
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 5;

            Transform curre = arg0.target;
            
            if (Vector3.Distance(curre.position, _curreSr.transform.position) < 0.8f)
            {
                PlaySound(_curreSoundName);
                Transform unit = _curreSr.transform;
                curre.position = unit.position;

                // The slot's own sprite is cleared and the picture is parented to the slot, so it
                // stays there as the carrier leaves.
                unit.GetComponent<SpriteRenderer>().sprite = null;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
                };

                curre.transform.SetParent(unit);
                curre.GetComponent<Collider>().enabled = false;
                _canDrag = false;

                _rightNum++;
                // Matches 1 to 3 bring the next carrier after 2 seconds; the fourth changes scene
                // after 2 seconds instead.
                if (_rightNum < 4)
                {
                    StartCoroutine(DoSthWaitSomeTime(2, Transfer));
                }
                else
                {
                    StartCoroutine(DoSthWaitSomeTime(2, () =>
                    {
                        gamePhase.ChangeScene();
                    }));
                }

                // The score counts matches in a row: three give 1, 2, 3 on the effect, and a miss
                // resets it to 0.
                int index1 = ++gamePhase.score;
                gamePhase.perfectEffect.ShowPerfectEffect(index1);
            }
            else
            {
                PlaySound("wrong_1");
                curre.position = _spriteOriginPos;
                gamePhase.score = 0;
            }
        }

        /// <summary>
        /// The sound name switches to the new word at once, while dragging waits for the carrier's
        /// 1 second slide to end.
        /// </summary>
        private void Transfer()
        {
            int realIndex = GetRealIndex();
            GameObject newTransfer = GameObject.Instantiate(transferGo, transferParent, true);
            newTransfer.transform.position = _outPos;
            newTransfer.transform.GetChild(0).GetChild(0).GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resList[realIndex].wordSprite;
            _curreSoundName = resPhase.resList[realIndex].wordSound.name;

            Vector3 oldPos = _curreTransfer.transform.position;
            _curreTransfer.transform.DOMove(new Vector3(oldPos.x - 19f, oldPos.y, oldPos.z), 1f).onComplete += () =>
            {
                GameObject.Destroy(_curreTransfer.gameObject);
            };

            Vector3 newPos = newTransfer.transform.position;
            newTransfer.transform.DOMove(new Vector3(newPos.x - 19f, newPos.y, newPos.z), 1f).onComplete += () =>
            {
                _curreTransfer = newTransfer;
                _curreSr = quePicList2[realIndex];
                _spriteOriginPos = newTransfer.transform.GetChild(0).GetChild(0).GetComponentInChildren<SpriteRenderer>().transform.position;
                _canDrag = true;
            };
        }
        /// <summary>
        /// Takes a random remaining index and removes it. Example: from {0, 1, 2, 3}, drawing
        /// position 2 returns 2 and leaves {0, 1, 3}.
        /// </summary>
        private int GetRealIndex()
        {
            int index = UnityEngine.Random.Range(0, _idList.Count);
            int realIndex = _idList[index];
            _idList.RemoveAt(index);
            return realIndex;
        }

        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }
    }
}
