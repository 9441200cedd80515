/*
 * Prepares the word data for VideoGame3 before its reader loads assets. It fills wordDic from the
 * review list of the current review group and collects the distinct letters. When only one letter
 * results, it picks a second, different letter at random from the current group. Only then does it
 * call resReader.Init, whose loader reads wordDic, isOneLetter and forOneLetterList.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Game;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Game.Components.TenonGameFacade.VideoGame3
{
    public class VideoGame3ResPhase : Game_SetResPhase
    {
        /// <summary>
        /// 所有相关单词的资源的reader
        /// </summary>
        public VideoGame3ResReader resReader;

        /// <summary>
        /// 保存单词集
        /// </summary>
        public Dictionary<int, List<int>> wordDic = new Dictionary<int, List<int>>();

        /// <summary>
        /// 所有相关字母资源的列表
        /// </summary>
        public List<VideoGame3ResItem> resItemList = new List<VideoGame3ResItem>();

        /// <summary>
        /// Distinct letter ids taken from the wordDic keys, in dictionary enumeration order.
        /// </summary>
        public List<int> letterList = new List<int>();

        /// <summary>
        /// Holds the single extra letter id chosen when isOneLetter is true. The reader adds that
        /// letter's uc sprite and then its lc sprite to forOneLetterPicList.
        /// </summary>
        public List<int> forOneLetterList = new List<int>();
        public List<Sprite> forOneLetterPicList = new List<Sprite>();

        /// <summary>
        /// 是否当前字母组只有一个字母
        /// </summary>
        public bool isOneLetter;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("设置游戏资源！");
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            InitWordData();
            resReader.Init();
        }

        private void InitWordData()
        {
            var phase = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            // Dictionary.Add throws on a repeated key, so wordDic must be empty when this runs.
            KeyValueList<int,List<int>> tempsList = Singletons<AllLettersData>.Instance.GetReviewList(3, phase.ReviewGroupId, 2);
            for (int i = 0; i < tempsList.Size; i++)
            {
                int key = tempsList.Keys[i];
                wordDic.Add(key, tempsList[key]);
            }
            InitLetterData();
        }

        private void InitLetterData()
        {
            foreach (var item in wordDic)
            {
                if (!letterList.Contains(item.Key))
                {
                    letterList.Add(item.Key);
                }
            }
            if (letterList.Count == 1)
            {
                isOneLetter = true;
                List<string> allList = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).MissionDataOperater.GetCurGroupWordsStr();
                // Random.Range with int bounds excludes the upper bound, which keeps the index
                // inside allList. The loop retries until the pick differs from the letters already
                // present, so allList needs at least one other id. Every entry must parse as an
                // int.
                int randomIndex = UnityEngine.Random.Range(0,allList.Count);
                int forAdd = int.Parse(allList[randomIndex]);
                while (letterList.Contains(forAdd))
                {
                    randomIndex = UnityEngine.Random.Range(0, allList.Count);
                    forAdd = int.Parse(allList[randomIndex]);
                }
                forOneLetterList.Add(forAdd);
            }
        }
    }

    /// <summary>
    /// One entry per letter and word pair, built by VideoGame3ResReader.Loaded. The letter sprites
    /// and letter sound repeat in every entry of the same letter.
    /// </summary>
    [Serializable]
    public class VideoGame3ResItem
    {
        /// <summary>
        /// 字母id
        /// </summary>
        public int letterId;

        /// <summary>
        /// 大写字母的图片
        /// </summary>
        public Sprite UpLetterPic;

        /// <summary>
        /// 小写字母的图片
        /// </summary>
        public Sprite DownLetterPic;

        /// <summary>
        /// 字母发音
        /// </summary>
        public AudioClip LetterSound;

        /// <summary>
        /// 单词的Id
        /// </summary>
        public int wordId;

        /// <summary>
        /// 单词的图片
        /// </summary>
        public Sprite WordPic;

        /// <summary>
        /// 单词的标注图片
        /// </summary>
        public Sprite WordNamePic;

        /// <summary>
        /// 单词发音
        /// </summary>
        public AudioClip WordSound;
    }
}
