/*
 * Shared state and helpers for the VideoGame1 scenes: renderer and letter-template fields that a
 * scene's InitRes binds, stroke lists for the writing step, a delayed-callback coroutine and a
 * one-shot sound helper. BeforeWrite prepares the strokes of curreLetterGO and hands maskGoList to
 * gamePhase, and ShowAutoLetter then replays the strokes through gamePhase.OnClickGo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Notices;
using System;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class VideoGame1SceneBase : MonoBehaviour
    {
        public VideoGame1Phase gamePhase;
        public VideoGame1ResPhase resPhase;
        public GameObject sceneBg;
        public GameObject mainBody;
        public Transform writeGoParent;

        protected SpriteRenderer letterPicUp;
        protected SpriteRenderer letterPicDown;

        protected SpriteRenderer gamePic1;
        protected SpriteRenderer gamePic2;
        protected SpriteRenderer gamePic3;

        //游戏4独有
        protected SpriteRenderer wordPic;
        protected SpriteRenderer wordNamePic;

        protected GameObject upLetterGO;
        protected GameObject downLetterGO;
        protected GameObject curreLetterGO;

        protected List<GameObject> maskGoList;
        protected List<GameObject> maskGoTempList;

        protected void ClearSceneBase()
        {
            // Throws NullReferenceException if any of these four renderers was not bound by the
            // scene's InitRes.
            letterPicUp.sprite = null;
            letterPicDown.sprite = null;
            wordPic.sprite = null;
            wordNamePic.sprite = null;
            
        }


        protected void BeforeWrite(Sprite jiantou)
        {
            maskGoList = new List<GameObject>();
            maskGoTempList = new List<GameObject>();
            // Starts at 1 to skip child 0, the line background, so a template with four children
            // yields three strokes. Two lists are built so ShowAutoLetter can empty maskGoTempList
            // while maskGoList stays whole for gamePhase and for recoloring.
            for (int i = 1; i < curreLetterGO.transform.childCount; i++)
            {
                curreLetterGO.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = jiantou;
                maskGoList.Add(curreLetterGO.transform.GetChild(i).gameObject);
                maskGoTempList.Add(curreLetterGO.transform.GetChild(i).gameObject);
            }
            gamePhase.maskGoList = maskGoList;
        }

        //自动应该故意模拟点击时间，让点击线条变颜色
        protected IEnumerator ShowAutoLetter(List<GameObject> list)
        {
            // Consumes the list it is given, one simulated click every 0.1 s, so three strokes
            // finish after about 0.3 s.
            while (list.Count != 0)
            {
                gamePhase.OnClickGo(list[0]);
                list.RemoveAt(0);
                yield return new WaitForSeconds(0.1f);
            }
            
        }

        protected IEnumerator DoSthWaitSomeTime(float time,Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }

        public void PlaySound(string wordSoundName)
        {
            // The notice is taken from the pool and returned right after PlayAudio.
            SoundNotice soundNotice = Pooling<SoundNotice>.From();
            soundNotice.PlayAudio(wordSoundName, false);
            Pooling<SoundNotice>.To(soundNotice);
        }

    }
}
