/*
 * A single sign-in point whose sprite follows its signed, current and gift state. Each setter
 * changes the image at once, so the last setter called decides what shows. The sprites used are
 * index 0 unsigned, 1 signed, 2 current, 3 unsigned gift and 4 signed gift. Init must run first to
 * cache the RectTransform and disable the show button.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Applications;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Managers;
using System;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Game;
using Random = UnityEngine.Random;

namespace Jalnera.Game
{
    /// <summary>
    /// 签到面板的点
    /// </summary>
    public sealed class SignPoint : MonoBehaviour
    {
        [SerializeField]
        private Image m_Image;
        /// <summary>
        /// Needs at least five sprites, indexed as the setters below use them.
        /// </summary>
        [SerializeField]
        private Sprite[] m_SignPoints;
        [SerializeField]
        private Button m_BtnShow;

        bool mIsGift;        // 是宝箱
        bool mIsSigned;      // 已签到
        bool mIsCurrent;     // 当前签到点
        int mStarCount;

        RectTransform mRectTrans;
        
        public Vector2 Position2D
        {
            set
            {
                // Uses the RectTransform cached in Init, so Init must come first.
                mRectTrans.anchoredPosition = value;
            }

            get
            {
                return mRectTrans.anchoredPosition;
            }
        }
        public Transform Parent
        {
            // Passing false keeps the local layout values instead of the world position.
            set { this.transform.SetParent(value, false); }
        }

        public bool IsVisable
        {
            set
            {
                if (value)
                {
                    m_Image.color = Color.white;
                }
                else
                {
                    m_Image.color = new Color(1, 1, 1, 0);
                }
            }
        }

        /// <summary>
        /// 奖励星星数量
        /// </summary>
        public int StarCount
        {
            get
            {
                return mStarCount;
            }

            set
            {
                mStarCount = value;
                // Only turns a point into a gift; zero or a negative count never clears a gift
                // already set.
                if(mStarCount > 0)
                {
                    IsGift = true;
                }
            }
        }
        
        /// <summary>
        /// 记录点
        /// </summary>
        public float RecordPoint
        {
            set;
            get;
        }

        /// <summary>
        /// 获取宽度
        /// </summary>
        public float Width
        {
            get
            {
                return mRectTrans.rect.size.x;
            }
        }

        /// <summary>
        /// 是否当前选择点
        /// </summary>
        public bool IsCurrent
        {
            get
            {
                return this.mIsCurrent;
            }

            set
            {
                this.mIsCurrent = value;
                // Any point that is current shows sprite 2. Clearing it restores the signed or
                // unsigned sprite only for non-gift points; gift points keep whatever sprite they
                // have.
                if(value)
                {
                    m_Image.sprite = m_SignPoints[2];
                }
                else
                {
                    if(!mIsGift)
                    {
                        if(mIsSigned)
                        {
                            m_Image.sprite = m_SignPoints[1];
                        }
                        else
                        {
                            m_Image.sprite = m_SignPoints[0];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 是否宝箱
        /// </summary>
        public bool IsGift
        {
            private set
            {
                this.mIsGift = value;
                // The sprite is chosen from mIsSigned at this moment, so IsSigned must be set
                // before StarCount. This is the only place the show button is enabled.
                if(this.mIsGift)
                {
                    if(mIsSigned)
                    {
                        m_Image.sprite = m_SignPoints[4];
                    }
                    else
                    {
                        m_Image.sprite = m_SignPoints[3];
                    }
                    m_Image.SetNativeSize();

                    m_BtnShow.interactable = true;
                }
            }

            get
            {
                return this.mIsGift;
            }
        }

        /// <summary>
        /// 是否已签到
        /// </summary>
        public bool IsSigned
        {
            get
            {
                return this.mIsSigned;
            }

            set
            {
                this.mIsSigned = value;
                // Overwrites the sprite even on gift or current points, which is why SignLine sets
                // StarCount after this.
                if(value)
                {
                    m_Image.sprite = m_SignPoints[1];
                }
                else
                {
                    m_Image.sprite = m_SignPoints[0];
                }
                m_Image.SetNativeSize();
            }
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        public void Init()
        {
            // Caches the RectTransform that Position2D and Width need, and starts with the show
            // button disabled until a gift is set.
            mRectTrans = this.transform as RectTransform;
            m_BtnShow.interactable = false;
        }
    }
}
