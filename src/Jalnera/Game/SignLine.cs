/*
 * Lays out m_PointCount SignPoint copies evenly across this rect's width. UpdatePointState then
 * fills them with a window of sign-in days centred on the current day, wrapping around the details
 * array. Init must run before UpdatePointState, and SignInTotalDays should be set first because it
 * decides which points show as signed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalnera.Game;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Applications;

namespace Jalnera.Game
{
    /// <summary>
    /// 签到面板的线
    /// </summary>
    public sealed class SignLine : MonoBehaviour
    {
        [SerializeField]
        private int m_PointCount = 21;
        [SerializeField]
        private SignPoint m_Point;
        [SerializeField]
        private Text m_Text;

        float mHalfWidth;
        float mSpace;
        int mTotalSigninDays;   // 已签到总数
        SignInDetail[] mDetails;

        RectTransform mRectTrans;
        SignPoint[] mSignPoints;

        public int SignInTotalDays{get{return mTotalSigninDays;}set{mTotalSigninDays = value;}}

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(SignInDetail[] details)
        {
            mDetails = details;
            mRectTrans = this.transform as RectTransform;
            mHalfWidth = mRectTrans.rect.width / 2;
            // Dividing by count minus one puts the first point at -half and the last at +half; 21
            // points on a width of 400 are spaced 20 apart.
            mSpace = mRectTrans.rect.width / (m_PointCount - 1);

            mSignPoints = new SignPoint[m_PointCount];

            for (int i = 0; i < m_PointCount; i++)
            {
                var instance = GameObject.Instantiate(m_Point);
                instance.Init();
                instance.Parent = this.transform;
                instance.Position2D = new Vector2(-mHalfWidth + i * mSpace, 0);
                instance.IsVisable = true;

                mSignPoints[i] = instance;
            }
        }

        /// <summary>
        /// 更新当前显示
        /// </summary>
        /// <param name="curDay"></param>
        public void UpdatePointState(int curDay)
        {        
            // For 21 points and curDay 5, pos = 5 - 10 - 1 = -6, which wraps to 24 with 30
            // details. Point i then shows details[(24 + i) % 30], and the middle point (i = 10)
            // shows index 4, the fifth day.
            int pos = curDay - mSignPoints.Length / 2 - 1;
            // A negative start is wrapped by the number of details; the
            // modulo below then keeps the index inside mDetails.
            if (pos < 0)
            {
                pos += mDetails.Length;
            }
            int index = 0;
            for (int i = 0; i < mSignPoints.Length; i++)
            {
                index = (pos + i) % mDetails.Length;
                // A day counts as signed when its Day is no greater than the total signed days.
                if (mDetails[index].Day <= mTotalSigninDays)
                {
                    mSignPoints[i].IsSigned = true;
                }
                else
                {
                    mSignPoints[i].IsSigned = false;
                }

                if (i == mSignPoints.Length / 2)
                {
                    mSignPoints[i].IsCurrent = true;
                    m_Text.text = curDay.ToString();
                }

                // Set last on purpose: a positive star count switches the point to a gift sprite,
                // replacing the signed or current sprite set just above.
                mSignPoints[i].StarCount = mDetails[index].StarCount;
            }
        }


    }
}
