/*
 * Runs a match-the-name-pad game. Each picture in picList shows a resource's normalPic and each
 * pad in paiziList shows its namePad, and the pads are shuffled among their own starting
 * positions. The player drags pads; DragEnd snaps a pad to the paiziBjList slot with the same
 * index when it is dropped within 0.8 units. Otherwise the pad goes back to where the shuffle put
 * it. Five correct drops end the scene after 2 seconds, and gamePhase.score counts consecutive
 * correct drops.
 */
using System.Collections.Generic;
using DG.Tweening;
using Game.Components.TenonGameFacade.PicBookGame_1;
using Jalnera.Framework.Cores.Interacters;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2
{
    public class PicBookGame_fs_2_Scene_3 : PicBookGame_fs_2_Base, IPicBookGame_fs_2_Scene
    {
        public PicBookGame_fs_2_GamePhase gamePhase;
        private bool _canDrag;
        private int _rightNum = 0;
        public List<SpriteRenderer> picList;
        public List<SpriteRenderer> paiziList;
        public List<SpriteRenderer> paiziBjList;
        private string _curreSoundName;
        private List<Vector3> _aimPosList = new List<Vector3>();
        private List<Vector3> _landPosList = new List<Vector3>();
        private List<Vector3> _tempPosList = new List<Vector3>();
        public void Init()
        {
            Debug.Log("scene 3");

            // The loop runs over picList but also indexes paiziList, so paiziList needs at least
            // as many entries as picList.
            for (int i = 0; i < picList.Count; i++)
            {
                picList[i].sprite = resPhase.resList[i].normalPic;
                paiziList[i].sprite = resPhase.resList[i].namePad;
            }

            for (int i = 0; i < paiziList.Count; i++)
            {
                Vector3 pos = paiziList[i].transform.position;
                _aimPosList.Add(pos);
                _tempPosList.Add(pos);
                // Pad i keeps index i after shuffling, so its target is always paiziBjList[i]
                // however it was placed.
                paiziList[i].GetComponent<PicBookGame_fs_2_ClickInfo>().index = i;
            }
            // Each pad takes a random position still left in _tempPosList, which is then removed,
            // so every starting position is used exactly once; with five pads r is drawn from 5,
            // then 4, down to 1.
            for (int i = 0; i < paiziList.Count; i++) {
                int r = Random.Range(0, _tempPosList.Count);
                paiziList[i].transform.position = _tempPosList[r];
                // _landPosList[i] records where pad i landed, which DragEnd uses to send a missed
                // pad back.
                _landPosList.Add(_tempPosList[r]);
                _tempPosList.RemoveAt(r);
            }

            _canDrag = true;
        }

        public void Click(InputData arg0)
        {
        }

        public void Drag(InputData arg0)
        {
            if (!_canDrag) {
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

            int curreIndex = curre.GetComponent<PicBookGame_fs_2_ClickInfo>().index;
            _curreSoundName = resPhase.resList[curreIndex].sound.name;
            Vector3 aimPos = GetAimPos(curreIndex);
            // For example, a pad dropped 0.5 units from its slot snaps in, while one at 1.0 units
            // goes back.
            if (Vector3.Distance(pos, aimPos) < 0.8f)
            {
                PlaySound(_curreSoundName);
                curre.position = aimPos;
                // Disabling the collider stops a placed pad from being dragged again.
                curre.GetComponent<Collider>().enabled = false;
                curre.GetComponent<SpriteRenderer>().sortingOrder = 2;
                curre.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.7f).onComplete += () =>
                {
                    // The pulse grows to 1.1, then settles at 0.9 rather than returning to 1.
                    curre.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.3f);
                };
 

                _rightNum++;
                // Each pad's collider is switched off once it is placed, so five correct drops
                // means five distinct pads.
                if (_rightNum >= 5)
                {
                    Debug.Log("结束");
                    //延迟一段时间转到下个场景
                    StartCoroutine(DoSthWaitSomeTime(2f, () => { gamePhase.ChangeScene(); }));
                }

                // 更新总分和对应星星数 播放动画和音效
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                PlaySound("wrong_2");
                curre.position = _landPosList[curreIndex];
                gamePhase.score = 0;
            }
        }

        /// <summary>
        /// Targets come straight from paiziBjList by index, so it must have an entry for every pad
        /// index.
        /// </summary>
        private Vector3 GetAimPos(int curreIndex)
        {
            return paiziBjList[curreIndex].transform.position;
        }

        public void PlaySound(string s, System.Action callBack = null)
        {
            gamePhase.Foundation.PlayGameAudio(s, callback: callBack);
        }
    }
}
