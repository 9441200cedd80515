/*
 * A matching game for name plates. Init gives plate i the namePad sprite of resource i, tags it
 * with index i and scatters the plates across their own starting positions in random order. A
 * plate dropped within 0.8 units of paiziBjList at the same index locks there and raises the
 * shared score. A plate dropped elsewhere goes back to its scattered spot and the score is set to
 * 0. After five correct drops the phase changes scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    public class PicBookGame_fs_5_Scene_3 : PicBookGame_fs_5_Base, IPicBookGame_fs_5_Scene
    {
        public PicBookGame_fs_5_GamePhase gamePhase;
        //是否可以拖动
        private bool _canDrag;
        //完成数量
        private int _rightNum;

        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        public List<SpriteRenderer> paiziBjList;

        private string _curreSoundName;

        public void Init()
        {
            OLDLog.Log("scene 3");
            for (int i = 0; i < paiziList.Count; i++)
            {
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }

            for (int i = 0; i < paiziList.Count; i++)
            {
                Vector3 currePos = paiziList[i].transform.position;
                _aimPosList.Add(currePos);
                _tempPosList.Add(currePos);

                paiziList[i].GetComponent<PicBookGame_fs_5_ClickInfo>().index = i;

            }
            
            // Shuffles without replacement. With spots A, B and C, drawing 1 puts plate 0 on B and
            // leaves {A, C}, and so on. _landPosList[i] records plate i's spot for missed drops.
            for (int i = 0; i < paiziList.Count; i++)
            {
                int index = UnityEngine.Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[index];
                _landPosList.Add(_tempPosList[index]);
                _tempPosList.RemoveAt(index);
                
            }
            
            // Dragging is enabled once at the end of Init and is never turned off here. Locked
            // plates are stopped by their disabled colliders instead.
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
            Transform curre = arg0.target;
            Vector3 pos = curre.position;
            int index = curre.GetComponent<PicBookGame_fs_5_ClickInfo>().index;
            _curreSoundName = resPhase.resList[index].sound.name;
            // The target is the background element at the same index as the plate, read through
            // GetAimPos.
            Vector3 aimPos = GetAimPos(index);
            if (Vector3.Distance(pos, aimPos) < 0.8f)
            {
                PlaySound(_curreSoundName);
                curre.position = aimPos;
                // Turning off the collider locks a matched plate so it can't be dragged again.
                // Sorting order 2 keeps it drawn in front.
                curre.GetComponent<Collider>().enabled = false;
                arg0.target.GetComponent<SpriteRenderer>().sortingOrder = 2;
                
                
                // The plate grows to 1.1 and then settles at 0.9.
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete = () =>
                {
                    curre.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
                };
                _rightNum++;
                // The count needed is fixed at five, whatever the length of paiziList.
                if (_rightNum >= 5)
                {
                    OLDLog.Log("结束");
                    StartCoroutine(DoSthWaitSomeTime(2f,()=>
                    {
                        gamePhase.ChangeScene();
                    }));
                }
                // The score is incremented on each correct drop before it is shown.
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_5");
                // A miss sends the plate back to the spot it was shuffled to, using its own index
                // into _landPosList.
                curre.position = _landPosList[index];
                gamePhase.score = 0;
            }
        }

        private Vector3 GetAimPos(int curreIndex)
        {
            return paiziBjList[curreIndex].transform.position;
        }


        public void PlaySound(string s, Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, 1, false,callBack);
        }

        private List<Vector3> _aimPosList = new List<Vector3>();
        private List<Vector3> _landPosList = new List<Vector3>();
        private List<Vector3> _tempPosList = new List<Vector3>();
        
        
    }
}
