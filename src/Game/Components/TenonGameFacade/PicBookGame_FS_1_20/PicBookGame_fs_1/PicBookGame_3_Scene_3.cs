/*
 * Runs a drag-to-place scene: four boxes carrying word name pictures start 2.5 units below their
 * home spots, shuffled among those lowered spots, and the player drags each back up to its own
 * home. A drop within 0.8 units of home snaps it in, plays the word's sound and raises the phase's
 * running score; a miss returns the box to its lowered spot and resets the score to 0. The fourth
 * placed box changes scene at once.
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
    public class PicBookGame_3_Scene_3 : PicBookGame_3_Base,IPicBookGame_3_Scene
    {
        public PicBookGame_3_GamePhase gamePhase;

        public List<SpriteRenderer> quePicList3;
        public List<SpriteRenderer> boxPicList4;

        /// <summary>
        /// _aimPosList[i] is box i's home; _landPosList[i] is the lowered spot it was given, where
        /// a miss returns it.
        /// </summary>
        private List<Vector3> _aimPosList = new List<Vector3>();
        private List<Vector3> _landPosList = new List<Vector3>();
        private List<Vector3> _tempPosList = new List<Vector3>();
        private bool _canDrag;


        private int _rightNum = 0;
        private string _curreSoundName;

        public void Init()
        {
            for (int i = 0; i < quePicList3.Count; i++)
            {
                quePicList3[i].sprite = resPhase.resList[i].wordSprite;
            }

            for (int i = 0; i < boxPicList4.Count; i++)
            {
                boxPicList4[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = resPhase.resList[i].wordNamePic;
                Vector3 pos = boxPicList4[i].transform.position;
                _aimPosList.Add(pos);
                Vector3 tempPos  = new Vector3(pos.x, pos.y - 2.5f, pos.z);
                _tempPosList.Add(tempPos);
                boxPicList4[i].transform.position = tempPos;
                // The stored index ties each box to its home, its landing spot and its word sound.
                boxPicList4[i].GetComponent<PicBookGame_3_ClickInfo>().index = i;
            }
            // Shuffle: each box draws a random remaining lowered spot. Example: with spots A, B,
            // C, D, box 0 may draw C, leaving A, B, D for box 1.
            for (int i = 0; i < boxPicList4.Count; i++)
            {
                int targetIndex = UnityEngine.Random.Range(0, _tempPosList.Count);
                boxPicList4[i].transform.position = _tempPosList[targetIndex];
                _landPosList.Add(_tempPosList[targetIndex]);
                _tempPosList.RemoveAt(targetIndex);
            }
            _canDrag = true;
        }
        public void Click(InputData arg0)
        {

        }
        public void Drag(InputData arg0)
        {
            if (!_canDrag) return;
            if (arg0.target == null)
                return;

            arg0.target.position = arg0.position;
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 6;
            // The label child goes one order above its box so it stays visible while dragged.
            arg0.target.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 7;
        }
        public void DragEnd(InputData arg0)
        {
            if (arg0.target == null)
                return;
            arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 5;
            arg0.target.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 6;

            Transform curre = arg0.target;
            Vector3 curPos = curre.position;
            int index = curre.GetComponent<PicBookGame_3_ClickInfo>().index;
            _curreSoundName = resPhase.resList[index].wordSound.name;

            if (Vector3.Distance(curPos, _aimPosList[index]) < 0.8f)
            {
                PlaySound(_curreSoundName);
                curre.position = _aimPosList[index];

                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    curre.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
                };

                // Disabling the collider keeps a placed box from being dragged again.
                curre.GetComponent<Collider>().enabled = false;

                _rightNum++;
                // The scene changes right after the fourth box, with no 2 second delay.
                if (_rightNum >= 4)
                {
                    gamePhase.ChangeScene();
                }

                int index1 = ++gamePhase.score;
                gamePhase.perfectEffect.ShowPerfectEffect(index1);
            }
            else
            {
                PlaySound("wrong_1");
                curre.position = _landPosList[index];
                gamePhase.score = 0;
            }
        }
        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1f, false, callBack);
        }
    }
}
