/*
 * A drag-and-match round: Init fills each picture from otherPic and each name plate from namePad,
 * taking both from resPhase.resList by list position. It tags every plate with its own index, then
 * scatters the plates over the plates' original positions in random order. Drag moves the grabbed
 * transform to the pointer once _canDrag is set. DragEnd snaps a plate onto the paiziBjList slot
 * with its index when dropped within 0.8 units, or sends it back to its scattered spot. Correct
 * drops raise the shared gamePhase.score and count toward allRightNum, which triggers a scene
 * change after 2 seconds; a miss resets the score to 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Interacters;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_14_Scene_3 : PicBookGame_fs_9_Base, IPicBookGame_fs_9_Scene
    {
        public PicBookGame_fs_9_GamePhase gamePhase;
        

        #region 变量
        /// <summary>
        /// Set at the end of Init; Drag ignores input until the plates have been scattered.
        /// </summary>
        private bool _canDrag;

        /// <summary>
        /// Correct drops so far, compared with allRightNum after each success.
        /// </summary>
        private int _rightNum = 0;

        public List<SpriteRenderer> picList;

        public List<SpriteRenderer> paiziList;

        /// <summary>
        /// Target slots: the plate stamped with index i belongs at paiziBjList[i]'s position.
        /// </summary>
        public List<SpriteRenderer> paiziBjList;

        private List<Vector3> _aimPosList = new List<Vector3>();

        /// <summary>
        /// After Init, _landPosList[i] is the spot the shuffle gave plate i, so a wrong drop can
        /// send it back there.
        /// </summary>
        private List<Vector3> _landPosList = new List<Vector3>();

        /// <summary>
        /// Working pool for the shuffle; Init empties it.
        /// </summary>
        private List<Vector3> _tempPosList = new List<Vector3>();

        /// <summary>
        /// Taken from picList.Count, so picList, paiziList and paiziBjList have to line up index
        /// for index.
        /// </summary>
        private int allRightNum;

        private string _curreSoundName;
        #endregion

        #region 初始化


        public void Init()
        {
            allRightNum = picList.Count;
            Debug.Log("game 14 scene 3");
            for (int i = 0; i < picList.Count; i++)
            {
                // resList needs at least picList.Count entries, and paiziList at least as many
                // plates, or these lookups go out of range.
                picList[i].sprite = resPhase.resList[i].otherPic;
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }
            // Positions are read and indices stamped before any plate moves, so pos is each
            // plate's placement in the scene.
            for (int i = 0; i < paiziList.Count; i++)
            {
                Vector3 pos = paiziList[i].transform.position;
                _aimPosList.Add(pos);
                _tempPosList.Add(pos);
                paiziList[i].GetComponent<PicBookGame_fs_9_ClickInfo>().index = i;
            }
            // Draws without replacement, so each plate lands on a distinct slot. Example with
            // slots A, B, C: picks 1, 0, 0 give plate 0 B (pool A, C), plate 1 A (pool C), plate 2
            // C.
            for (int i = 0; i < paiziList.Count; i++)
            {
                int randomIndex = Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[randomIndex];
                _landPosList.Add(_tempPosList[randomIndex]);
                _tempPosList.RemoveAt(randomIndex);
            }
           
            _canDrag = true;

        }

        #endregion

        #region 业务

        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag)
            {
                return;
            }
            if(arg0.target==null)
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

            Transform curre = arg0.target;
            Vector3 curPos=curre.position;
            // The index stamped in Init selects the sound, the target slot and the return
            // position.
            int index = curre.GetComponent<PicBookGame_fs_9_ClickInfo>().index;
            _curreSoundName = resPhase.resList[index].sound.name;
            Vector3 aimPos = GetAimPos(index);
            // The plate must land within 0.8 world units of its own slot; nearness to any other
            // slot counts as a miss.
            if (Vector3.Distance(curPos,aimPos)<0.8f)
            {
                //正确
                PlaySound(_curreSoundName);
                curre.position = aimPos;
                // Disabling the collider stops a placed plate from being dragged again.
                curre.GetComponent<Collider>().enabled = false;
                curre.GetComponent<SpriteRenderer>().sortingOrder = 2;
                // Pops to 1.1 over 0.7 s, then settles at 0.8 over 0.3 s.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curre.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f);
                };
                _rightNum++;
                if (_rightNum>=allRightNum)
                {
                    Debug.Log("结束");
                    // The 2-second wait lets the last sound and tween play before the scene
                    // changes.
                    StartCoroutine(
              DoSthWaitSomeTime(
                  2,
                  () => {
                      gamePhase.ChangeScene();
                  })
          );
                }

                // Pre-increment shows the new streak value, e.g. 3 after three correct drops in a
                // row.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                //错误   回去
                PlaySound("wrong_10");
                curre.position = _landPosList[index];
                // A miss breaks the streak by putting the score back to 0.
                gamePhase.score = 0;
            }


        }

        private Vector3 GetAimPos(int curreIndex)
        {
          
            return paiziBjList[curreIndex].transform.position;
         
        }

        #endregion

        #region 声音
        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack);
        }
        #endregion
    }
}
