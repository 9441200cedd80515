/*
 * Shared base for scene components. It holds the resource phase that supplies sprites, the
 * renderer slots a subclass fills in its own setup, and the 1-based slot of the correct answer.
 * PrepareGameRes lays out a three-picture round and records rightPos for the subclass's reveal
 * code. DoSthWaitSomeTime provides delayed callbacks through coroutines, and PlaySound sends a
 * named sound through a pooled SoundNotice.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    //场景基类
    public class VideoGame2SceneBase : MonoBehaviour
    {

        public VideoGame2ResPhase resPhase;

        public GameObject sceneBg;

        public Vector3 heiBanCaOriginPos;

        /// <summary>
        /// These protected slots start null and are filled by the subclass, so ClearSceneBase and
        /// PrepareGameRes work only after that.
        /// </summary>
        protected GameObject _mainBody;

        protected SpriteRenderer _letterPic;
        protected SpriteRenderer _letterPic2;

        protected SpriteRenderer _wordPic;

        protected SpriteRenderer _wordNamePic;

        protected SpriteRenderer _wordPic1;

        protected SpriteRenderer _wordPic2;

        protected SpriteRenderer _wordPic3;

        /// <summary>
        /// 正确的选项ID
        /// </summary>
        public int rightPos;

        /// <summary>
        /// Run through StartCoroutine: it waits time seconds of scaled game time, then calls func,
        /// which must not be null.
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            yield return new WaitForSeconds(time);
            func();

        }

        public void ClearSceneBase()
        {
            _letterPic.sprite = null;
            _wordPic.sprite = null;
            _wordNamePic.sprite = null;
            _wordPic1.sprite = null;
            _wordPic2.sprite = null;
            _wordPic3.sprite = null;
        }

        public void PrepareGameRes(int rightId)
        {
            List<SpriteRenderer> listImg = new List<SpriteRenderer>();
            listImg.Add(_wordPic1);
            listImg.Add(_wordPic2);
            listImg.Add(_wordPic3);

            List<Sprite> listSprite = new List<Sprite>();
            listSprite.Add(resPhase.resItem.wordPic1);
            listSprite.Add(resPhase.resItem.wordPic2);
            listSprite.Add(resPhase.resItem.wordPic3);

            // rightId is 1-based and picks which of the three word sprites is correct; 1 selects
            // wordPic1.
            int rightReal = rightId - 1;

            //随机设置正确选项的位置
            int pos = UnityEngine.Random.Range(0, 3);
            // Integer Range excludes 3, so pos is 0 to 2 and rightPos 1 to 3.
            rightPos = pos + 1;
            for (int i = 0; i < listImg.Count; i++)
            {
                if (i == pos)
                {
                    listImg[i].sprite = listSprite[rightReal];
                    VideoGame2ClickInfo click = listImg[i].GetComponent<VideoGame2ClickInfo>();
                    if (click == null)
                    {
                        click = listImg[i].GetComponentInParent<VideoGame2ClickInfo>();
                    }
                    click.clickId = 1;
                    // Removing the right sprite leaves the two wrong ones: rightId 2 leaves
                    // wordPic1 and wordPic3, which the second loop deals to the other two slots in
                    // random order.
                    listSprite.RemoveAt(rightReal);
                }
            }
            for (int j = 0; j < listImg.Count; j++)
            {
                if (j != pos)
                {
                    int ranPos = UnityEngine.Random.Range(0, listSprite.Count);
                    listImg[j].sprite = listSprite[ranPos];
                    VideoGame2ClickInfo click = listImg[j].GetComponent<VideoGame2ClickInfo>();
                    if (click == null)
                    {
                        click = listImg[j].GetComponentInParent<VideoGame2ClickInfo>();
                    }
                    click.clickId = 0;
                    listSprite.RemoveAt(ranPos);
                }
            }
            // Zero-duration fades hide all three options so BeforeGame can fade them in.
            _wordPic1.DOFade(0, 0);
            _wordPic2.DOFade(0, 0);
            _wordPic3.DOFade(0, 0);
        }

        public void PlaySound(string wordSoundName)
        {
            // The notice is taken from the pool, told to play the named sound, and handed back
            // straight after the call.
            SoundNotice notice = Pooling<SoundNotice>.From();
            notice.PlayAudio(wordSoundName);
            Pooling<SoundNotice>.To(notice);
        }

    }
}
