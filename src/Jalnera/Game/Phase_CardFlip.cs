/*
 * Runs a memory card-matching round with 2, 4 or 6 cards, the count depending on the ready phase's
 * CurPlayIndex. The round draws cardCount/2 distinct word resources, adds each one twice, shuffles
 * them and lays out pooled CardFlip objects on the slots of the matching layout. Each card is
 * registered in the answer list under its pair code. Clicks play the card's word audio and route
 * through OnPick to PickCorrect, which pairs up every two picks and hands them to the CardPair
 * coroutine. Matched cards rise, flip and go back to the pool, and the round moves on when all
 * pairs are found. In stage 1 the layout can wait for a resource-loaded notice before it is built.
 */
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

namespace Jalnera.Game
{
    /// <summary>
    /// Card-matching phase that builds on the pick-and-click phase's input and answer handling.
    /// </summary>
    public class CardFlipPhase : PickShapeClickPhase
    {
        public GameSourceReader_5_Card gameSourceReader_5_Card;
        [SerializeField]
        private Material m_CardMaterial;

        private int cardCount = 6;
        private string curPlayWord;
        private List<CardResource> cardResources;

        /// <summary>
        /// Maps each word name to its resource; OnClickDown uses it to find the audio for a clicked
        /// card.
        /// </summary>
        private KeyValueList<string, CardResource> curAllResList;

        public float notPairFlipDelay = 0.8f;

        private GameObject preCard;
        private string preCardName;

        public CardFlip card;
        private List<CardFlip> allCard = new List<CardFlip>();

        private List<Transform> cardPosList;

        public List<CardPosList> cardPosLists;

        /// <summary>
        /// Maps a resource to its pair code; both cards made from the same resource share one code.
        /// </summary>
        private KeyValueList<CardResource, string> pairCodeList = new KeyValueList<CardResource, string>();
        private int curRightCount;
        private List<CardResource> curWord;


        /// <summary>
        /// Counts the picks in the current attempt, from 0 to 2, and returns to 0 after the second
        /// pick.
        /// </summary>
        private int cardNum = 0;
        public string preCardID;
        public AnimationCurve cardJumpCurve;

        /// <summary>
        /// Picks the card count and the next-stage value from CurPlayIndex, then builds the layout
        /// at once unless it has to wait for the resource notice.
        /// </summary>
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            WaterWaveEffect.Instance.isWaterWave = true;


            mouseInputer.onClickNoneDown += (arg0) =>
            {
                WaterWaveEffect.Instance.StartWaterWave(arg0.screenPosition, null, WaterWaveType.Point);
            };

            // Input starts closed and up-clicks are ignored here; clicks are handled through
            // OnClickDown.
            this.mouseInputer.CloseInput();
            this.mouseInputer.onClickObjUp = null;

            switch (readyGamePhase.CurPlayIndex)
            {
                case 1:

                    if (!Foundation.curClientConfig.isSimulateWord)
                    {
                        // GameStart builds the layout when the resource-loaded notice arrives.
                        // With simulated words no notice is awaited, and the layout is built
                        // further down instead.
                        Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
                    }

                    cardCount = 2;
                    GetCurPlayWordRes();
                    readyGamePhase.StageNext = 0;
                    break;
                case 2:
                    cardCount = 4;
                    readyGamePhase.StageNext = 0;
                    break;
                case 3:
                    cardCount = 6;
                    readyGamePhase.StageNext = 0;
                    break;
                case 4:
                    cardCount = 6;
                    readyGamePhase.StageNext = 0;
                    break;
                case 5:
                    cardCount = 6;
                    // StageNext of -1 marks the last stage, which PassGame checks before cleaning
                    // the card pool.
                    readyGamePhase.StageNext = -1; //下一个不进入下一关，进入游戏全流程结束
                    break;
            }

            // Builds the layout straight away unless the ready parameter's count is 1 without
            // simulated words, in which case GameStart does it later.
            if (readyParam.curCount != 1 || Foundation.curClientConfig.isSimulateWord)
            {
                GetCardRes();

                cardPosList = GetCardPosList(cardCount);
                curRightCount = 0;

                GetWordIcon();
                CreateCard();
                isCloseCollider = false;
            }
        }

        /// <summary>
        /// Creates the name-to-resource map and points the source reader at the first word in the
        /// current word list before initializing it.
        /// </summary>
        private void GetCurPlayWordRes()
        {
            curAllResList = new KeyValueList<string, CardResource>();
            curPlayWord = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            gameSourceReader_5_Card.WordID = curPlayWord;
            gameSourceReader_5_Card.Init();
        }

        /// <summary>
        /// Takes the reader's resources, keeping the first entry for each word name and queuing its
        /// audio clip once.
        /// </summary>
        private void GetCardRes()
        {
            cardResources = gameSourceReader_5_Card.cardResources;

            for (int i = 0, count = cardResources.Count; i < count; i++)
            {
                if (!curAllResList.IsContainsKey(cardResources[i].cardWordName))
                {
                    curAllResList.Put(cardResources[i].cardWordName, cardResources[i]);
                    Foundation.AddAudioClipToList(cardResources[i].cardWordAudio);
                }

            }
        }

        /// <summary>
        /// Unregisters first, so a repeated notice cannot build the cards twice.
        /// </summary>
        private void GameStart(ref INotice param)
        {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            GetCardRes();
            cardPosList = GetCardPosList(cardCount);
            curRightCount = 0;

            GetWordIcon();
            CreateCard();
            isCloseCollider = false;
        }

        /// <summary>
        /// Returns the slot list of the first layout whose cardCount matches, or null if none does.
        /// </summary>
        private List<Transform> GetCardPosList(int count)
        {
            for (int i = 0, _count = cardPosLists.Count; i < _count; i++)
            {
                if (cardPosLists[i].cardCount == count)
                {
                    return cardPosLists[i].cardPosList;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the deck. With cardCount 6 it draws 3 distinct resources, adds each twice (6
        /// entries with pair codes "0", "1" and "2") and then shuffles them.
        /// </summary>
        private void GetWordIcon()
        {
            if (curWord != null)
                Utils.Reclaim(ref curWord, true, false);

            curWord = new List<CardResource>();
            for (int i = 0; i < cardCount / 2; i++)
            {
                AddWordIcon(i);
            }

            curWord = GetRandomList(curWord);
        }

        /// <summary>
        /// Draws again whenever the resource is already in the deck, so each pair uses a different
        /// resource.
        /// </summary>
        private void AddWordIcon(int _i)
        {
            CardResource obj = GetSprite();
            if (curWord.Contains(obj))
            {
                AddWordIcon(_i);
                return;
            }
            curWord.Add(obj);
            curWord.Add(obj);
            pairCodeList.Put(obj, _i.ToString());
        }

        private CardResource GetSprite()
        {
            // Random.Range with int arguments excludes the upper bound, so the index stays within
            // the list.
            int rTemp = Random.Range(0, cardResources.Count);
            return cardResources[rTemp];
        }

        /// <summary>
        /// Clears the old answers, then for each slot takes a pooled card, parents it to the slot
        /// with a zeroed local transform and applies the shuffled deck entry's sprites and name.
        /// </summary>
        private void CreateCard()
        {
            m_AnswerList.DeleteAll();
            for (int i = 0; i < cardCount; i++)
            {
                Transform _tf = cardPosList[i];
                CardFlip cardFlip =
                        Singletons<GameObjectPoolManager>.Instance.FromComponentPool<CardFlip>(Consts.POOL_ASSET_CLICK_CARD,
                            ref card, null, true);

                cardFlip.SetCardMaterial(m_CardMaterial);
                SortingGroup sortingGroup = cardFlip.GetComponent<SortingGroup>();
                // Order 15 is the resting layer; matched cards are raised to 20 in CardPair so
                // they draw above the others as they rise.
                SetCardSortingOrder(cardFlip.gameObject, 15);
                cardFlip.gameObject.name = "card" + i;
                cardFlip.gameObject.SetActive(false);
                cardFlip.transform.parent = _tf;
                cardFlip.transform.localPosition = Vector3.zero;
                cardFlip.transform.localRotation = Quaternion.identity;
                cardFlip.transform.localScale = Vector3.one;

                cardFlip.texture.sprite = curWord[i].cardTexture;
                cardFlip.word.sprite = curWord[i].cardWord;
                cardFlip.cardName = curWord[i].cardWordName;

                // Registers the card under its pair code, so two cards answer to the same name
                // only when they come from one resource.
                m_AnswerList.AddAnswer(pairCodeList[curWord[i]], true, cardFlip.gameObject);

                allCard.Add(cardFlip);
                cardFlip.gameObject.SetActive(true);
                Foundation.ColliderCon(cardFlip.gameObject, true);
            }
            // Cached so OnClickDown can tell answer cards from other clicked objects.
            m_Answers = m_AnswerList.GetAnswerObjs(AnswerType.All);
        }

        /// <summary>
        /// Always plays the flip sound, then the clicked card's word audio if its name is known,
        /// and passes the pick on as correct or not depending on whether the object is an answer.
        /// </summary>
        protected override void OnClickDown(InputData arg0)
        {
            Foundation.PlayGameAudio("game_0_cards_turnaround");
            Transform tf = arg0.target;
            if (tf == null)
            {
                return;
            }

            GameObject clickObj = tf.gameObject;
            CardFlip clickCard = clickObj.GetComponent<CardFlip>();

            if (clickCard != null)
            {
                if (curAllResList.IsContainsKey(clickCard.cardName))
                {
                    CardResource cardResource = curAllResList[clickCard.cardName];
                    if (cardResource != null && cardResource.cardWordAudio != null)
                    {
                        Foundation.PlayGameAudio(cardResource.cardWordAudio.name);
                    }
                }
            }


            if (m_Answers.Contains(clickObj))
            {
                OnPick(tf, true, false);
            }
            else
            {
                OnPick(tf, false, false);
            }
        }


        /// <summary>
        /// The first pick stores the card and its answer name. On the second pick, choosing the
        /// same card again only resets the counter; two different cards close input and start
        /// CardPair, which compares their answer names.
        /// </summary>
        protected override void PickCorrect(Transform tf)
        {
            base.PickCorrect(tf);
            cardNum++;
            if (cardNum == 1)
            {
                preCard = tf.gameObject;
                preCardID = m_AnswerList.GetAnswerNameFromObj(tf.gameObject);
            }
            else if (cardNum == 2)
            {
                cardNum = 0;

                if (preCard != tf.gameObject)
                {
                    this.mouseInputer.CloseInput();

                    if (string.Equals(m_AnswerList.GetAnswerNameFromObj(tf.gameObject), preCardID))
                    {
                        StartCoroutine(CardPair(tf, preCard.transform, true));
                    }
                    else
                    {
                        StartCoroutine(CardPair(tf, preCard.transform, false));
                    }

                }
            }
        }


        protected override void PickMistake(Transform arg0)
        {
            base.PickCorrect(arg0);
        }

        /// <summary>
        /// Waits notPairFlipDelay (0.8 seconds by default) so both faces stay visible, then reopens
        /// input. A matched pair rises 8 local units over 1.3 seconds and is flipped and pooled
        /// when the move completes.
        /// </summary>
        private IEnumerator CardPair(Transform oneCard, Transform twoCard, bool _isPair)
        {
            yield return new WaitForSeconds(notPairFlipDelay);
            this.mouseInputer.OpenInput();
            if (_isPair)
            {
                SetCardSortingOrder(oneCard.gameObject, 20);
                SetCardSortingOrder(twoCard.gameObject, 20);
                Foundation.ColliderCon(oneCard.gameObject, false);
                Foundation.ColliderCon(twoCard.gameObject, false);
                Foundation.PlayGameAudio("game_0_cards_ringht");
                oneCard.DOLocalMoveY(8, 1.3f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    Pair(oneCard.gameObject);
                });
                twoCard.DOLocalMoveY(8, 1.3f).SetEase(Ease.InBack).OnComplete(() =>
                {
                    Pair(twoCard.gameObject);
                });
                curRightCount++;
                // With 6 cards the third match finishes the round; the extra 1.5 second wait lets
                // the last rise finish before moving on.
                if (curRightCount == (cardCount / 2))
                {
                    yield return new WaitForSeconds(1.5f);
                    if (allCard != null)
                    {
                        allCard.Clear();
                    }
                    PassGame();
                }
                Foundation.DataCorrect++;
            }
            else
            {
                Foundation.PlayGameAudio("game_0_cards_wrong");
                // Invokes each card's result `right` event; no match is counted, and the mistake
                // count goes up by one.
                m_AnswerList.GetAnswerResultFromObj(oneCard.gameObject).right.Invoke();
                m_AnswerList.GetAnswerResultFromObj(twoCard.gameObject).right.Invoke();
                Foundation.DataMistake++;
            }
        }

        /// <summary>
        /// Squashes the card to 0.8 by 1.2 over 0.5 seconds after a 0.65 second delay using
        /// cardJumpCurve, then CardJumpCom brings it back to full size with an OutBack ease.
        /// </summary>
        private void CardJump(Transform _card)
        {
            _card.transform.DOScale(new Vector3(0.8f, 1.2f, 1f), 0.5f).SetDelay(0.65f).SetEase(cardJumpCurve).OnComplete(() =>
            {
                CardJumpCom(_card);
            });
        }

        private void CardJumpCom(Transform _card)
        {
            _card.transform.DOScale(new Vector3(1f, 1f, 1f), 0.3f).SetEase(Ease.OutBack);
        }

        /// <summary>
        /// On the last stage the card pool is cleaned before moving on.
        /// </summary>
        private void PassGame()
        {
            if (readyGamePhase.StageNext == -1)
            {
                Singletons<GameObjectPoolManager>.Instance.CleanPool(Consts.POOL_ASSET_CLICK_CARD);
            }
            Next(null, null);
        }



        private void SetCardSortingOrder(GameObject _card, int _order)
        {
            SortingGroup group = _card.GetComponent<SortingGroup>();
            if (group != null)
            {
                group.sortingOrder = _order;
            }
        }

        /// <summary>
        /// Turns the card over and returns it to the pool; objects without a CardFlip are left
        /// alone.
        /// </summary>
        private void Pair(GameObject _card)
        {
            CardFlip _flipCard = _card.GetComponent<CardFlip>();
            if (_flipCard != null)
            {
                _flipCard.Flip();
                CollectCard(_flipCard);
            }

        }

        //随机打乱List
        public List<T> GetRandomList<T>(List<T> inputList)
        {
            // Works on a copy and draws a random remaining element each step until none are left,
            // so the input list is unchanged and each element appears once. The seed is the
            // current millisecond, 0 to 999.
            T[] original = new T[inputList.Count];
            inputList.CopyTo(original);
            List<T> source = new List<T>();
            source.AddRange(original);

            List<T> target = new List<T>();

            System.Random random = new System.Random(System.DateTime.Now.Millisecond);
            while (source.Count > 0)
            {
                int index = random.Next(0, source.Count);
                T t = source[index];
                source.RemoveAt(index);
                target.Add(t);
            }

            return target;
        }


        /// <summary>
        /// Resets the inspector values and drops references when the object is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            gameSourceReader_5_Card = null;
            m_CardMaterial = null;
            cardCount = 0;
            curPlayWord = null;
            cardResources = null;
            curAllResList = null;
            notPairFlipDelay = 0;
            preCard = null;
            preCardName = null;
            card = null;
            cardPosList = null;
            cardPosLists = null;
            curRightCount = 0;
        }

        /// <summary>
        /// Returns the card to the shared card pool so a later CreateCard can reuse it.
        /// </summary>
        public void CollectCard(CardFlip _card)
        {
            Singletons<GameObjectPoolManager>.Instance.ToPool<CardFlip>(Consts.POOL_ASSET_CLICK_CARD, _card, null, false);
        }
    }

    /// <summary>
    /// One card layout: the slot transforms used when a round has this many cards.
    /// </summary>
    [System.Serializable]
    public class CardPosList
    {
        public int cardCount;
        public List<Transform> cardPosList;
    }
}
