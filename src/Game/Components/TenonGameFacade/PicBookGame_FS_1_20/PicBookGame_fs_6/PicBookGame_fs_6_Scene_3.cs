/*
 * Name-sign matching scene: pictures and name signs are filled from resList, the signs are
 * scattered over the sign slots, and the player drags each sign onto the paiziBjList slot with the
 * same index. Init shuffles the signs and enables dragging, Drag moves the held sign, and DragEnd
 * either locks the sign into place or sends it back to where the shuffle put it. After six placed
 * signs the scene asks gamePhase to change scene. The shared streak score rises on each hit and
 * resets on a miss.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    public class PicBookGame_fs_6_Scene_3 : PicBookGame_fs_6_Base, IPicBookGame_fs_6_Scene
        {
            public PicBookGame_fs_6_GamePhase gamePhase;
            private bool _canDrag;
            private List<Vector3> _aimPosList = new List<Vector3>();
            /// <summary>
            /// _landPosList[i] is where sign i landed after the shuffle; a missed drop sends the
            /// sign back there.
            /// </summary>
            private List<Vector3> _landPosList = new List<Vector3>();
            private List<Vector3> _tempPosList = new List<Vector3>();
            private int _rightNum;
            public List<SpriteRenderer> picList;
            public List<SpriteRenderer> paiziList;
            public List<SpriteRenderer> paiziBjList;
            private string _curreSoundName;
        
            public void Init()
            {
                Debug.Log("scene 3");
                for (int i = 0; i < picList.Count; i++)
                {
                    picList[i].sprite = resPhase.resList[i].normalPic;
                    paiziList[i].sprite = resPhase.resList[i].namePad;
                }

                for (int i = 0; i < paiziList.Count; i++)
                {
                    Vector3 curre = paiziList[i].transform.position;
                    _aimPosList.Add(curre);
                    _tempPosList.Add(curre);
                    paiziList[i].GetComponent<PicBookGame_fs_6_ClickInfo>().index = i;
                }

                // Shuffles the signs without repeats: each sign takes a random position still in
                // _tempPosList, and that position is then removed. With six slots, sign 0 draws
                // from six positions, sign 1 from the remaining five, and so on, so every sign
                // lands on a distinct slot.
                for (int i = 0; i < paiziList.Count; i++)
                {
                    int index = Random.Range(0, _tempPosList.Count);
                    paiziList[i].transform.position = _tempPosList[index];
                    _landPosList.Add(_tempPosList[index]);
                    _tempPosList.RemoveAt(index);
                }
                
                // Dragging is enabled as soon as the shuffle is done.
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

                Transform curreTrans = arg0.target;
                Vector3 curreEndPosition = curreTrans.position;
                
                // The sign's index picks both its sound and its target slot in paiziBjList.
                int index = curreTrans.GetComponent<PicBookGame_fs_6_ClickInfo>().index;
                _curreSoundName = resPhase.resList[index].sound.name;
            
                Vector3 aimPosition = GetAimPos(index);
            
                // A drop within 0.8 world units of the target slot counts as a match.
                if (Vector3.Distance(curreEndPosition,aimPosition)<0.8f)
                {
                    PlaySound(_curreSoundName);
                    // The sign is placed 0.1 above the slot centre and its collider is disabled.
                    // It settles at scale 0.9 after a pulse to 1.1.
                    curreTrans.position = new Vector3(aimPosition.x,aimPosition.y+0.1f,aimPosition.z);
                    curreTrans.GetComponent<Collider>().enabled = false;
                    curreTrans.GetComponent<SpriteRenderer>().sortingOrder = 2;
                
                    curreTrans.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                    {
                        curreTrans.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
                    };
                    _rightNum++;
                    // Reaching six placed signs ends the scene after a two-second delay.
                    if (_rightNum >= 6)
                    {
                        Debug.Log("结束");
                        StartCoroutine(DoSthWaitSomeTime(2, () =>
                        {
                            gamePhase.ChangeScene();
                            
                        }));
                    
                    }
                    gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
                }
                else
                {
                    PlaySound("wrong_6");
                    // A miss returns the sign to its shuffled position and resets the streak
                    // score.
                    curreTrans.position = _landPosList[index];
                    gamePhase.score = 0;
                }
                
                
                
                
            }

            /// <summary>
            /// The target for sign i is the position of paiziBjList[i], so the list needs an entry
            /// for every sign index.
            /// </summary>
            private Vector3 GetAimPos(int curreIndex)
            {
                return paiziBjList[curreIndex].transform.position;
            }

            public void PlaySound(string s, System.Action callBack = null)
            {
                gamePhase.Foundation.PlayGameAudio(s, 1, false, callBack, 1);
            }
        }
}
