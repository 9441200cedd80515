/*
 * Runs a drag-to-match board. Init fills the pictures and name pads from resList, gives each pad
 * its own index, and shuffles the pads across their starting positions. A pad dropped within 0.8
 * units of the backing object with the same index snaps there and is locked. A miss returns the
 * pad to its shuffled spot and resets the shared score. The fifth match changes scene two seconds
 * later.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using DG.Tweening;


namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_9_Scene_3 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        private List<Vector3> _aimPosList = new List<Vector3>();
        /// <summary>
        /// _landPosList[i] is where the shuffle put pad i, and a miss sends pad i back there.
        /// </summary>
        private List<Vector3> _landPosList = new List<Vector3>();
        /// <summary>
        /// Pool of positions still to be handed out during the shuffle.
        /// </summary>
        private List<Vector3> _tempPosList = new List<Vector3>();

        private bool _canDrag = false;
        private int _rightNum;
        
        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        public List<SpriteRenderer> paiziBjList;
        private string _curreSoundName;

        public void Init()
        {
            Debug.Log("game 9 scene 3");
            // resList must hold at least as many items as picList has entries, and paiziList must
            // be at least as long as picList.
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].otherPic;
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }

            for (int i = 0; i < paiziList.Count; i++)
            {
                var loc = paiziList[i].transform.position;
                _aimPosList.Add(loc);
                _tempPosList.Add(loc);
                paiziList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }

            // Draws without replacement: with five positions, pad 0 picks from five, pad 1 from
            // the remaining four, and so on, so each starting position is used once.
            for (int i = 0; i < paiziList.Count; i++)
            {
                int x = Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[x];
                _landPosList.Add(_tempPosList[x]);
                _tempPosList.RemoveAt(x);
            }

            _canDrag = true;
        }
        
        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag)
            {
                return;
            }
            if (arg0.target == null)
            {
                return;
            }

            arg0.target.position = arg0.position;
        }

        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            var cur = arg0.target;
            var curreMousePos = cur.position;
            var num = cur.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            _curreSoundName = resPhase.resList[num].sound.name;
            var tempTarget = GetAimPos(num);
            
            // Distance is measured from the dropped pad to paiziBjList[num], not to where the pad
            // started.
            if (Vector3.Distance(curreMousePos,tempTarget)<0.8f)
            {
                PlaySound(_curreSoundName);
                cur.position = tempTarget;
                // A matched pad loses its collider, which keeps it out of later drags.
                cur.GetComponent<Collider>().enabled = false;
                cur.GetComponent<SpriteRenderer>().sortingOrder = 2;
                cur.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    cur.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
                };
                _rightNum += 1;
                // Example: the fifth successful drop schedules the scene change for two seconds
                // later.
                if (_rightNum >= 5)
                {
                    Debug.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2.0f, () => { gamePhase.ChangeScene(); }));
                }
                
                gamePhase.score += 1;
                gamePhase.perfectEffect.ShowPerfectEffect(gamePhase.score);
            }
            else
            {
                PlaySound("wrong_9");
                cur.position = _landPosList[num];
                gamePhase.score = 0;
            }
        }

       
        /// <summary>
        /// The target for pad i is the backing object at the same list index.
        /// </summary>
        private Vector3 GetAimPos(int curreIndex)
        {
            return paiziBjList[curreIndex].transform.position;
        }
        
        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1.0f, false, callBack);
        }
    }
}
