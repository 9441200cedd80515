/*
 * Star-rating popup plus the pooled argument that names its page and asset bundle. Init builds
 * five stars: the inspector image and four clones placed 110 units apart to its right. A pointer
 * down on a star fills every star up to it and stores the score. Confirm either opens the
 * app-store rating through the native SDK for five stars or shows a tip. It then locks scoring and
 * reports an event. Closing restores empty stars and unlocks scoring.
 */
using System;
using System.Collections.Generic;
using Jalnera.Applications.SDK;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class GiveUsScorePage : UIPage, IPointerDownHandler
    {
        [SerializeField]
        Image m_StarImg;

        [SerializeField]
        Sprite[] m_StarSprites;

        [SerializeField]
        Button m_Confirm;


		/// <summary>
		/// Cleared by SendScore so taps are ignored until OnClose sets it back.
		/// </summary>
		bool mCanScore = true;

        Image[] mStars;
        int mCurrentScore;
        protected override void Init()
        {
            base.Init();
            mStars = new Image[5] ;
            mStars[0] = m_StarImg;
            mStars[0].color = Color.white;
            Vector2 pos = (mStars[0].transform as RectTransform).anchoredPosition;
            for (int i = 1; i < 5; i++)
            {
                mStars[i] = Instantiate<Image>(m_StarImg);
                // The clones' names carry their index after '_', which OnPointerDown parses. The
                // template's own name must follow the same pattern for clicks on it to parse.
                mStars[i].name = "star_" + i;
                mStars[i].transform.SetParent(this.transform);
                mStars[i].transform.localScale = Vector3.one;
                mStars[i].color = Color.white;
                (mStars[i].transform as RectTransform).anchoredPosition = new Vector2(pos.x + i * 110, pos.y);
            }
            m_Confirm.onClick.AddListener(SendScore);
        }

        private void SendScore()
        {
            // mCurrentScore is index+1 from the last tap, so only tapping the fifth star leads to
            // the store prompt.
            if (mCurrentScore == 5)
            {
                Singletons<SDKManager>.Instance.GetSDK<INativeSDK>().ShowAppStoreScore();
            }
            else
            {
                UIUtils.ShowTip("感谢反馈");
            }
            m_Confirm.interactable = false;
            mCanScore = false;
            ITalkingDataSDK sdk = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
            Dictionary<string, object> dic = new Dictionary<string, object>();
            dic.Add("评分星数",mCurrentScore);
            // The event name embeds the score, e.g. a score of 3 builds a name ending in "3分".
            sdk.OnEvent("AppStore评分 :"+mCurrentScore+"分");
        }

        //失活的时候还原恢复状态
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            for (int i = 0; i < 5; i++)
            {
                // Sprite 0 is the empty star and sprite 1 the filled one, as OnPointerDown uses
                // them.
                mStars[i].sprite = m_StarSprites[0];
            }
            m_Confirm.interactable = true;
			mCanScore = true;
        }

        #region IPointerDownHandler implementation
        public void OnPointerDown (PointerEventData eventData)
        {
			if (!mCanScore)
				return;
            // The hit object's name decides everything: names without "star" are ignored.
            string name = eventData.pointerCurrentRaycast.gameObject.name;

            if (string.IsNullOrEmpty(name)) return;

            if (name.IndexOf("star") >= 0)
            {
                // Takes the digits after the first '_'. A name containing "star" but no '_' makes
                // Substring return the whole name and int.Parse throw.
                int index = int.Parse(name.Substring(name.IndexOf("_") + 1));
                for (int i = 0; i < 5; i++)
                {
                    // Fills stars 0..index. Tapping star_2 fills stars 0, 1 and 2, empties 3 and
                    // 4, and sets the score to 3.
                    if (index >= i)
                    {
                        mStars[i].sprite = m_StarSprites[1];
                    }
                    else
                    {
                        mStars[i].sprite = m_StarSprites[0];
                    }
                }
                m_Confirm.interactable = true;
                mCurrentScore = index + 1;
            }
            
        }
        #endregion
    }

    /// <summary>
    /// Pooled argument that opens GiveUsScorePage. The UIName and UIABName setters discard values,
    /// and Revert resets nothing.
    /// </summary>
    public class GiveUsScoreArg : IUIEventArg, IPoolItem
    {
        #region IUIEventArg implementation
        public string UIName
        {
            get
            {
                return "GiveUsScorePage";
            }
            set
            {
            }
        }
        public string UIABName
        {
            get
            {
                return Consts.GetUIABName("ui_givescore_page");
            }
            set
            {
            }
        }
        public Action<INotice> LoadedCallBack { get; set; }
        public string UINameOverride { get; set; }
        #endregion

        public static GiveUsScoreArg Create()
        {
            return Pooling<GiveUsScoreArg>.From(null);
        }

        #region IPoolItem implementation
        public void Clean()
        {
            Pooling<GiveUsScoreArg>.To(this, null);
        }

        public void Revert()
        {
        }
        #endregion
    }
}
