/*
 * Maps words to picture-wall cells using the row and col columns of mTabelData. GetCollectPos
 * gives the cell of the current word. GetLockedPictures gives the cells of the words played before
 * it, as listed by ProxyEnMissonsWordsOperater.
 */
using Jalnera.Framework.Interfaces;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using Jalnera.Framework;

namespace Jalnera.Game
{
    public class PictureWallDataOperater : IDataOperater
    {
        #region Private Fields
        string mCurrentWordId;
        ModelConfigBase mTabelData;
        #endregion

        #region Public methods
        public void Dispose()
        {
            mTabelData = null;
        }

        public void SetData(ref IProxyGame proxy)
        {
        }

        public Vector2 GetCollectPos(ref ProxyEnMissions proxy)
        {
            // The current word is the proxy's first word.
            mCurrentWordId = proxy.Words[0];

            Vector2 objPos = new Vector2(-1, -1);
            int row = 0;
            int col = 0;
            if (mTabelData != null)
            {
                mTabelData.GetValue(ref row, mCurrentWordId, "row");
                mTabelData.GetValue(ref col, mCurrentWordId, "col");
            }
            // row and col replace the initial -1 values, so without a table the result is (0, 0);
            // x holds the row and y the column.
            objPos.x = row;
            objPos.y = col;

            return objPos;
        }

        public List<Vector2> GetLockedPictures(ref ProxyEnMissions proxy)
        {
            List<Vector2> lvect = null;
            var ml = proxy.BuildDataOperater<ProxyEnMissonsWordsOperater>().GetPlayedWord(ref proxy);
            // Returns null, not an empty list, when no earlier words exist.
            if (ml.Count > 0)
            {
                // The current locked word is removed before mapping; the list is freshly built by
                // GetPlayedWord.
                ml.Remove(proxy.CurrentLockedWord);
                lvect = new List<Vector2>();

                var row = -1f;
                var col = -1f;
                for (int i = 0; i < ml.Count; ++i)
                {
                    if (mTabelData != null)
                    {
                        mTabelData.GetValue(ref row, ml[i], "row");
                        mTabelData.GetValue(ref col, ml[i], "col");
                    }
                    // Without a table every cell is (-1, -1).
                    lvect.Add(new Vector2(row, col));
                }
            }
            return lvect;
        }
        #endregion
    }
}
