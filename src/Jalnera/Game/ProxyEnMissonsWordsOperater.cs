/*
 * Reads word data for lessons: which words come before the current one by word_sort, the letter
 * name and ws names of a word, and a word's localized description. SetData fetches the tables from
 * the proxy and must run first.
 */
using System.Collections.Generic;
using Jalnera.AppointerIOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;
using Jalnera.Game;
using Object = UnityEngine.Object;

namespace Jalnera.Game
{
    #region LessonDesc
    public class ProxyEnMissonsWordsOperater : ILessonDecsDataOperater
    {
        #region Private Fields

        ModelConfigBase mTabelWordData;
        ModelConfigBase mTabelWSRelateData;
        ModelConfigBase mTabelWSListData;
        #endregion

        #region Predicates

        public void Dispose()
        {
            mTabelWordData = null;
        }

        public void SetData(ref IProxyGame proxy)
        {
            mTabelWordData = proxy.GetTabelModel((int)DataSetWoG.Word);
            mTabelWSRelateData = proxy.GetTabelModel((int)DataSetWoG.WSRelate);
            mTabelWSListData = proxy.GetTabelModel((int)DataSetWoG.BasicWs);
        }

        public List<string> GetPlayedWord(ref ProxyEnMissions proxy)
        {
            List<string> wordIds = new List<string>();
            if (null != mTabelWordData)
            {
                var sort = 0;
                // Earlier words are those with a strictly smaller word_sort: with the current word
                // at 5, rows sorted 1 to 4 are returned. Without a word table the list is empty.
                mTabelWordData.GetValue(ref sort, proxy.Words[0], "word_sort");
                for (int i = 0, imax = mTabelWordData.Source.Count; i < imax; ++i)
                {
                    if (mTabelWordData.Source[i]["word_sort"].f < sort)
                    {
                        // Ids are read as numbers and turned back into strings.
                        wordIds.Add(mTabelWordData.Source[i]["id"].f.ToString());
                    }
                }
            }
            return wordIds;
        }

        public void FillWSListByWordID(ref string wordStr, ref string curWordId, ref List<string> wsList)
        {
            // curWordId must be a numeric string, since int.Parse throws otherwise.
            LetterData tempLetterData = Singletons<AllLettersData>.Instance.GetLetterData(int.Parse(curWordId));
            wordStr = tempLetterData.letterName;
            List<WsData> tempData = tempLetterData.wsDatas;
            int tempValue = tempData.Count;
            // wsList is replaced with a new list of ws names in letter-data order.
            wsList = new List<string>();
            for (int i = 0; i < tempValue; i++)
            {
                wsList.Add(tempData[i].wsName);
            }
        }

        public string GetLessonDecs(int wordID)
        {
            string decsName = string.Empty;
            mTabelWordData.GetValue(ref decsName, wordID.ToString(), "decs");
            // Falls back to Lesson.. when the table has no description; otherwise the value is
            // localized.
            return decsName.IsNullOrEmpty() ? "Lesson.." : GExtension.ToLocalsLanguage(decsName);
        }

        #endregion


    }
    #endregion
}
