/*
 * Plays a timed intro for a UI page. Init fetches a config object through IOCManager, fills the
 * page images with its sprites and colours, and registers StartPrelusionAnimation for the start
 * notice. Once that notice arrives, each stage starts the next from a completion callback or a
 * coroutine wait: the song and a pulsing word, a three-panel page hidden panel by panel, a fourth
 * page where words pulse and drop away while animals rise then fall, and a widening into the fifth
 * page. FiveAnimationEnd emits the end notice after one second and drops the config, so Init must
 * run again before another playback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalnera.AppointerIOC.IOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    public class AdmireModePrelusionAnimation : MonoBehaviour
    {
        public AudioSource openingSong;
        public GameObject twoBg;
        public Image twoWord;
        public Image twoAnimal;

        public GameObject newTwoBg;
        public Image newTwoWord;
        public GameObject threePage;
        public Image threeBgOne;
        public Image threeBgTwo;
        public Image threeBgThree;
        public Image threeAnimalOne;
        public Image threeAnimalTwo;
        public Image threeAnimalThree;
        public Image threeAlphabetOne;
        public Image threeAlphabetTwo;
        public Image threeAlphabetThree;

        public GameObject fourPage;
        public Image fourBgOne;
        public Image fourBgTwo;
        public Image fourBgThree;
        public Image fourWordOne;
        public Image fourWordTwo;
        public Image fourWordThree;
        public Image fourAnimalOne;
        public Image fourAnimalTwo;
        public Image fourAnimalThree;
        public Image fourAlphabetOne;
        public Image fourAlphabetTwo;
        public Image fourAlphabetThree;
        public GameObject fivePage;
        public AnimationCurve animationCurve;

        /// <summary>
        /// Set by Init and read by every Init* method, so it must be fetched before any of them
        /// run; AdmirePrelusionEnd sets it back to null.
        /// </summary>
        private AdmirePrelusionConfig mChildrenConfig;
        /// <summary>
        /// Target scale for the fourth-page word pulse: 7.9% wider and 6.6% shorter than unit
        /// scale.
        /// </summary>
        private Vector3 fourwordS = new Vector3(1.079f, 0.934f, 1f);
        /// <summary>
        /// Each pulse leg lasts 0.22 s, and reduceNum gives 10 yoyo loops: five out-and-back
        /// pulses, 2.2 s per word. Because the count is even, each word ends at its starting scale.
        /// </summary>
        private float reduceT = 0.22f;
        private int reduceNum = 10;
        /// <summary>
        /// Not assigned anywhere in this class, so the animal groups rise to local y 0.
        /// </summary>
        private float fouranimaly;
        /// <summary>
        /// Words slide down to local y -1000.
        /// </summary>
        private float fourwordy = -1000f;
        /// <summary>
        /// Both are 0.5 s, but the animal move reads fourwordmovet and the word move reads
        /// fouranimalmovet, so changing one affects the other element.
        /// </summary>
        private float fourwordmovet = 0.5f;
        private float fouranimalmovet = 0.5f;

        /// <summary>
        /// Order matters: the handler is registered first, then Emit returns the config, which
        /// InitPrelusionAnimation dereferences. ColorSequentialRules chooses the fourth-page
        /// layout.
        /// </summary>
        public void Init()
        {
            IOCManager.AddNotices(StartPrelusionAnimation);
            mChildrenConfig = IOCManager.Emit<AdmirePrelusionConfig>("GetAdmirePrelusionConfig", mChildrenConfig, "GetChildrenSongConfigNotice");
            InitPrelusionAnimation(mChildrenConfig.ColorSequentialRules);
        }

        /// <summary>
        /// Waits one second before the song and first animation start.
        /// </summary>
        [RegisterNotification(NoticeEnum.STARTANIMATIONPLAY, true, 4)]
        public void StartPrelusionAnimation(ref INotice param)
        {
            StartCoroutine(OnWaitTime(1, StartNewTwoAni));
        }

        private void StartNewTwoAni()
        {
            openingSong.Play();
            newTwoAni();
        }

        /// <summary>
        /// An index of 0 swaps the first two panels on the fourth page relative to the third page.
        /// Any other value keeps the same order.
        /// </summary>
        private void InitPrelusionAnimation(int index = 0)
        {
            InitTWoAnimation();
            InitThreeAnimation();
            if (index == 0)
                InitFourAnimation();
            else
            {
                InitFourAnimationTwo();
            }
        }

        private void InitTWoAnimation()
        {
            newTwoWord.sprite = mChildrenConfig.TwoAlphabet;
            openingSong.clip = mChildrenConfig.OpeningSong;
        }

        /// <summary>
        /// 10 loops × 0.22 s = 2.2 s, and Y ends back at its start. threeAni then adds a 0.65 s gap
        /// before the third page.
        /// </summary>
        private void newTwoAni()
        {
            newTwoWord.transform.DOScaleY(1.05f, 0.22f).SetLoops(10, LoopType.Yoyo).OnComplete(threeAni);
        }

        /// <summary>
        /// Variant pulse: 8 loops × 0.22 s = 1.76 s, ending in the same hand-off to threeAni.
        /// </summary>
        private void ChangeScaleYEight()
        {
            twoWord.transform.DOScaleY(1.1f, 0.22f).SetLoops(8, LoopType.Yoyo).OnComplete(threeAni);
        }


        private void threeAni()
        {
            StartCoroutine(OnWaitTime(0.65f, StartThreeAni));
        }

        /// <summary>
        /// Each tween scales an animal to its current scale, so nothing visibly changes; each acts
        /// as a 1 s timer. On completion it hides that panel's grandparent object. After 3 s in
        /// total the sequence calls fourAni.
        /// </summary>
        private void StartThreeAni()
        {
            threePage.SetActive(true);

            Sequence mySequence = DOTween.Sequence();

            float s = 1f;
            mySequence.Append(threeAnimalOne.transform.DOScale(threeAnimalOne.transform.localScale, s).OnComplete(CloseOneParent));
            mySequence.Append(threeAnimalTwo.transform.DOScale(threeAnimalTwo.transform.localScale, s).OnComplete(CloseTwoParent));
            mySequence.Append(threeAnimalThree.transform.DOScale(threeAnimalThree.transform.localScale, s).OnComplete(CloseThreeParent));
            mySequence.AppendCallback(fourAni);
        }

        private void CloseOneParent()
        {
            threeAnimalOne.transform.parent.parent.gameObject.SetActive(false);
        }

        private void CloseTwoParent()
        {
            threeAnimalTwo.transform.parent.parent.gameObject.SetActive(false);
        }

        private void CloseThreeParent()
        {
            threeAnimalThree.transform.parent.parent.gameObject.SetActive(false);
        }
        private void fourAni()
        {
            StartFourAni();
        }

        /// <summary>
        /// For each word, the sequence runs the 2.2 s pulse and then a callback that launches two
        /// 0.5 s moves. The sequence does not wait for those moves, so the next word's pulse starts
        /// while the previous word is still moving. The third callback also starts the final drop.
        /// </summary>
        private void StartFourAni()
        {
            fourPage.SetActive(true);

            Sequence MySequence = DOTween.Sequence();
            Tween tween1 = fourWordOne.transform.DOScale(fourwordS, reduceT).SetLoops(reduceNum, LoopType.Yoyo).SetDelay(0f);
            MySequence.Append(tween1);
            MySequence.AppendCallback(() =>
            {
                fourAnimalOne.transform.parent.DOLocalMoveY(fouranimaly, fourwordmovet).SetEase(animationCurve);
                fourWordOne.transform.DOLocalMoveY(fourwordy, fouranimalmovet);
            });
            Tween tween2 = fourWordTwo.transform.DOScale(fourwordS, reduceT).SetLoops(reduceNum, LoopType.Yoyo).SetDelay(0.6f);
            MySequence.Append(tween2);
            MySequence.AppendCallback(() =>
            {
                fourAnimalTwo.transform.parent.DOLocalMoveY(fouranimaly, fourwordmovet).SetEase(animationCurve);
                fourWordTwo.transform.DOLocalMoveY(fourwordy, fouranimalmovet);
            });
            Tween tween3 = fourWordThree.transform.DOScale(fourwordS, reduceT).SetLoops(reduceNum, LoopType.Yoyo).SetDelay(1f);
            MySequence.Append(tween3);
            MySequence.AppendCallback(() =>
            {
                fourAnimalThree.transform.parent.DOLocalMoveY(fouranimaly, fourwordmovet).SetEase(animationCurve);
                fourWordThree.transform.DOLocalMoveY(fourwordy, fouranimalmovet);
                // The 1.2 s wait lets the 0.5 s rises finish before the animals fall.
                StartCoroutine(moveY(1.2f));
            });
        }

        /// <summary>
        /// All three animal groups fall to y -1000 over the same 0.6 s. Only the third one's
        /// completion continues to fiveAni.
        /// </summary>
        IEnumerator moveY(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            fourAnimalOne.transform.parent.DOLocalMoveY(-1000, 0.6f);
            fourAnimalTwo.transform.parent.DOLocalMoveY(-1000, .6f);
            fourAnimalThree.transform.parent.DOLocalMoveY(-1000, .6f).OnComplete(fiveAni);
        }


        /// <summary>
        /// The layout group is removed first, because it would otherwise keep positioning its
        /// children and override the moves below. The first word's parent stretches ×3 in 0.25 s
        /// and then fivePage is shown. The other two groups slide to an x of twice the second
        /// group's rect width; both use that same width. Meanwhile their parents stretch ×3.
        /// </summary>
        private void fiveAni()
        {
            Destroy(fourWordOne.transform.parent.parent.GetComponent<HorizontalLayoutGroup>());
            fourWordOne.transform.parent.DOScaleX(3f, 0.25f).OnComplete(() =>
            {
                fivePage.SetActive(true);
            });
            fourAnimalTwo.transform.parent.parent.DOLocalMoveX(fourAnimalTwo.transform.parent.parent.GetComponent<RectTransform>().rect.width * 2, 0.4f);
            fourAnimalThree.transform.parent.parent.DOLocalMoveX(fourAnimalTwo.transform.parent.parent.GetComponent<RectTransform>().rect.width * 2, 0.32f);

            fourAnimalTwo.transform.parent.DOScaleX(3f, 0.2f);
            fourAnimalThree.transform.parent.DOScaleX(3f, 0.2f);

        }

        /// <summary>
        /// Public entry that ends the intro after a one-second wait.
        /// </summary>
        public void FiveAnimationEnd()
        {
            StartCoroutine(OnWaitTime(1, AdmirePrelusionEnd));
        }

        /// <summary>
        /// Emits the end notice with value 1 and releases the config, so a later replay needs Init
        /// to fetch it again.
        /// </summary>
        private void AdmirePrelusionEnd()
        {
            IOCManager.Emit<int>("AdmirePrelusionEnd", 1, "GetIntNotice");
            mChildrenConfig = null;
        }

        /// <summary>
        /// Shared delay helper; with a null action it only waits.
        /// </summary>
        IEnumerator OnWaitTime(float waitTime, UnityEngine.Events.UnityAction action = null)
        {
            yield return new WaitForSeconds(waitTime);
            if (action != null)
            {
                action();
            }
        }
        #region twoPage动画
        /// <summary>
        /// 4 loops × 0.3 s = 1.2 s, ending at the start scale, with no completion callback.
        /// </summary>
        private void ChangeScaleYFour()
        {
            twoWord.transform.DOScaleY(1.1f, 0.3f).SetLoops(4, LoopType.Yoyo);
        }

        /// <summary>
        /// 16 loops × 0.2 s = 3.2 s, ending at the start scale.
        /// </summary>
        private void ChangeScaleYSixteen()
        {
            twoWord.transform.DOScaleY(1.1f, 0.2f).SetLoops(16, LoopType.Yoyo);
        }
        #endregion
        #region threePage动画
        /// <summary>
        /// Indices 0–2 of ColorList are read, so the config needs at least three colours.
        /// </summary>
        private void InitThreeAnimation()
        {
            threeBgOne.color = mChildrenConfig.ColorList[0];
            threeBgTwo.color = mChildrenConfig.ColorList[1];
            threeBgThree.color = mChildrenConfig.ColorList[2];

            threeAnimalOne.sprite = mChildrenConfig.AnimalOne;
            threeAnimalTwo.sprite = mChildrenConfig.AnimalTwo;
            threeAnimalThree.sprite = mChildrenConfig.AnimalThree;

            threeAlphabetOne.sprite = mChildrenConfig.AlphabetOne;
            threeAlphabetTwo.sprite = mChildrenConfig.AlphabetTwo;
            threeAlphabetThree.sprite = mChildrenConfig.AlphabetThree;
        }
        #endregion
        #region fourPage动画
        /// <summary>
        /// Slots one and two take the config's second and first entries, so the fourth page shows
        /// those panels in swapped order.
        /// </summary>
        private void InitFourAnimation()
        {
            fourBgOne.color = mChildrenConfig.ColorList[1];
            fourBgTwo.color = mChildrenConfig.ColorList[0];
            fourBgThree.color = mChildrenConfig.ColorList[2];

            fourWordOne.sprite = mChildrenConfig.WordOne;
            fourWordTwo.sprite = mChildrenConfig.WordTwo;
            fourWordThree.sprite = mChildrenConfig.WordThree;

            fourAnimalOne.sprite = mChildrenConfig.AnimalTwo;
            fourAnimalTwo.sprite = mChildrenConfig.AnimalOne;
            fourAnimalThree.sprite = mChildrenConfig.AnimalThree;

            fourAlphabetOne.sprite = mChildrenConfig.AlphabetTwo;
            fourAlphabetTwo.sprite = mChildrenConfig.AlphabetOne;
            fourAlphabetThree.sprite = mChildrenConfig.AlphabetThree;
        }

        /// <summary>
        /// Same panel order as the third page.
        /// </summary>
        private void InitFourAnimationTwo()
        {
            fourBgOne.color = mChildrenConfig.ColorList[0];
            fourBgTwo.color = mChildrenConfig.ColorList[1];
            fourBgThree.color = mChildrenConfig.ColorList[2];

            fourWordOne.sprite = mChildrenConfig.WordOne;
            fourWordTwo.sprite = mChildrenConfig.WordTwo;
            fourWordThree.sprite = mChildrenConfig.WordThree;

            fourAnimalOne.sprite = mChildrenConfig.AnimalOne;
            fourAnimalTwo.sprite = mChildrenConfig.AnimalTwo;
            fourAnimalThree.sprite = mChildrenConfig.AnimalThree;

            fourAlphabetOne.sprite = mChildrenConfig.AlphabetOne;
            fourAlphabetTwo.sprite = mChildrenConfig.AlphabetTwo;
            fourAlphabetThree.sprite = mChildrenConfig.AlphabetThree;
        }
        #endregion
    }
}
