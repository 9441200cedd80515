/*
 * Runs a pop-up help page with two views that share one tip text: a scrolling list of question
 * blocks built from the CustomerService client config, and an answer view of stacked pictures.
 * Clicking a question in a SubjectBlock calls OpenAnswerPanel with the block key, title and
 * question text; that method fills the answer view from sprite sets assigned in the inspector and
 * hides the question list. Reopening the page switches back to the list. Two buttons swap the
 * shown QR code and copy text, and a copy button puts the current text on the clipboard.
 */
using System;
using System.Collections.Generic;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public sealed class CustomerServicePage : UIPage
    {
        [SerializeField] private Image m_Qrcode;
        [SerializeField] private Sprite m_WechatKefu;
        [SerializeField] private Button m_Copy;
        [SerializeField] private Button m_BtnGzh;
        [SerializeField] private Button m_BtnKefu;
        [SerializeField] private Text m_KefuTip;

        [SerializeField] private Text m_Tip;
        [SerializeField] private ScrollRect m_QuestionScroll;
        [SerializeField] private ScrollRect m_AnswerScroll;
        [SerializeField] private RectTransform m_AnswerContent;
        [SerializeField] private RectTransform m_QuestionContent;
        [SerializeField] private AnswerItem m_AnswerTemplate;
        [SerializeField] private SubjectBlock m_BlockTemplate;

        [SerializeField] private ItemAssets[] m_QuestionAssets;


        private string mTipContent;
        private TextAnchor mTipAlignment;
        /// <summary>
        /// Text that the copy button puts on the clipboard. It stays null until one of the two
        /// source buttons has been pressed.
        /// </summary>
        private string mCopyContent;

        private Sprite mGzhPic;
        /// <summary>
        /// Pool of answer picture items. It only grows, and items beyond the current answer's
        /// picture count are hidden.
        /// </summary>
        private List<AnswerItem> mAnItemList;
        private Dictionary<string, Sprite[]> mAnswerInfoDic;

        protected override void Init()
        {
            base.Init();
            m_BtnGzh.onClick.AddListener(() =>
            {
                m_KefuTip.text = "微信公众号:小O英语";
                mCopyContent = "小O英语";
                m_Qrcode.sprite = mGzhPic;
            });

            m_BtnKefu.onClick.AddListener(() =>
            {
                m_KefuTip.text = "客服微信:SupportDesk-01";
                mCopyContent = "SupportDesk-01";

                m_Qrcode.sprite = m_WechatKefu;
            });


            m_Copy.onClick.AddListener(() =>
            {
                SDKManager.Instance.GetSDK<INativeSDK>().CopyContentToClipboard(mCopyContent);
                UIUtils.ShowTip("已复制", 1f, 0.7f);
            });
            var cf = AssetBundlesManager.Instance.GetClientConfig("CustomerService");
            // The code shown by m_BtnGzh is drawn at 256x256 from the config's qrcode_url into a
            // new texture, then wrapped as a sprite whose pivot is at the bottom-left corner.
            Texture2D mTexture2D = new Texture2D(256, 256, TextureFormat.ARGB32, false);
            mGzhPic = Sprite.Create(QRcodeUtil.CreateQRcode(mTexture2D, cf.GetStringValue("qrcode_url"), Color.black), new Rect(0, 0, 256, 256), Vector2.zero);
            this.InitQuestionblock(cf);
            this.InitAnswerScroll();
        }

        protected override void BeforePageClose()
        {
            base.BeforePageClose();
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", true), "Notice", null, false);
        }

        private void InitAnswerScroll()
        {
            this.mAnItemList = new List<AnswerItem>();
            this.mAnswerInfoDic = new Dictionary<string, Sprite[]>();
            for (int i = 0; i < m_QuestionAssets.Length; i++)
            {
                // A repeated key overwrites the earlier entry, so the last asset with that key
                // wins.
                mAnswerInfoDic[m_QuestionAssets[i].Key] = m_QuestionAssets[i].Pics;
            }
            // The array is released after copying, so InitAnswerScroll can run only once per page
            // instance.
            this.m_QuestionAssets = null;
        }
        /// <summary>
        /// 初始化问题板块
        /// </summary>
        /// <param name="cf"></param>
        private void InitQuestionblock(JSONObject cf)
        {
            // Underscores in the configured text stand for line breaks.
            mTipContent = cf.GetStringValue("question_content").Replace("_", "\n");
            var blocks = cf.GetField("blocks");
            var blockOffset = cf.GetFloatValue("block_offset");
            var totalHeight = 0f;
            var offsetY = 0f;
            ISubjectBlock lastBlock = null;
            // Blocks are stacked downward by their centres, and offsetY tracks the current centre.
            // With heights 100 then 60 and block_offset 20, the first centre is at -50 and the
            // second at -50 - (50 + 30 + 20) = -150.
            for (int i = 0; i < blocks.Count; i++)
            {
                var param = JsonUtility.FromJson<SubjectBlockParam>(blocks[i].ToString());
                ISubjectBlock block = Instantiate(this.m_BlockTemplate);
                block.Parent = this.m_QuestionContent;

                // InitBlock must run before Height is read, because the block's height grows with
                // its items and title during initialisation.
                block.InitBlock(param);
                if (lastBlock == null)
                {
                    offsetY -= block.Height / 2;
                }
                else
                {
                    offsetY -= lastBlock.Height / 2 + block.Height / 2 + blockOffset;
                }

                block.Position = new Vector2(0, offsetY);

                lastBlock = block;

                // Each block adds its height plus the gap, and the gap after the last block is
                // removed. The example gives 120 + 80 - 20 = 180, the exact span from 0 to the
                // second block's bottom at -180.
                totalHeight += block.Height + blockOffset;
                if (i == blocks.Count - 1)
                {
                    totalHeight -= blockOffset;
                }

                block.ClickInfoCallback = this.OpenAnswerPanel;
            }

            //设置问题板块默认显示
            this.m_Tip.text = mTipContent;
            this.mTipAlignment = this.m_Tip.alignment;

            this.m_QuestionContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, totalHeight);
        }

        //显示回答面板
        private void OpenAnswerPanel(string[] info, float pos)
        {
            // info holds the block key, block title and question text, in that order, as filled by
            // SubjectBlock. The key must exist in mAnswerInfoDic, or the lookup throws
            // KeyNotFoundException.
            Sprite[] pics = this.mAnswerInfoDic[info[0]];
            // Grows the pool only until it covers the picture count; existing items are reused
            // across answers.
            while (this.mAnItemList.Count < pics.Length)
            {
                var answerItem = Instantiate(this.m_AnswerTemplate);
                answerItem.InitItem();
                answerItem.Parent = this.m_AnswerContent;
                this.mAnItemList.Add(answerItem);
            }

            var offsetY = 0f;
            AnswerItem lastItem = null;
            for (int i = 0; i < this.mAnItemList.Count; i++)
            {
                if (i < pics.Length)
                {
                    this.mAnItemList[i].ItemSprite = pics[i];
                    // Pictures stack downward centre to centre with no gap. Heights 200 then 100
                    // put the centres at -100 and at -100 - (50 + 100) = -250.
                    if (lastItem == null)
                    {
                        offsetY -= this.mAnItemList[i].Height / 2;
                    }
                    else
                    {
                        offsetY -= this.mAnItemList[i].Height / 2 + lastItem.Height / 2;
                    }


                    this.mAnItemList[i].Position2D = new Vector2(0, offsetY);

                    lastItem = this.mAnItemList[i];

                    this.mAnItemList[i].Visable = true;

                }
                else
                {
                    this.mAnItemList[i].Visable = false;
                }
            }

            // The content height runs from 0 to the last picture's bottom, so the example gives
            // |-250 - 50| = 300. At least one picture is required here because lastItem is read.
            this.m_AnswerContent.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Abs(offsetY - lastItem.Height / 2));

            // pos comes from the clicked question's scroll_pos and sets where the answer view
            // starts scrolled.
            m_AnswerScroll.verticalNormalizedPosition = pos;

            this.m_QuestionScroll.gameObject.SetActive(false);
            this.m_AnswerScroll.gameObject.SetActive(true);
            // The tip becomes a centred, coloured, bold heading of the block title above the
            // question text. OnOpen restores the saved alignment and text.
            m_Tip.alignment = TextAnchor.MiddleCenter;
            m_Tip.text = string.Format
            (
                "<color=#608dcd><b><size=28>{0}</size></b></color>\n\n{1}",
                info[1], info[2]
            );


        }


        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // If the page was left on the answer view, this switches back to the question list.
            // The list's scroll is then reset to the top, which is 1 in normalised units.
            if (m_AnswerScroll.gameObject.activeSelf)
            {
                this.m_QuestionScroll.gameObject.SetActive(true);
                this.m_AnswerScroll.gameObject.SetActive(false);
                m_Tip.alignment = mTipAlignment;
                m_Tip.text = mTipContent;
            }
            this.m_QuestionScroll.verticalNormalizedPosition = 1;

            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", false), "Notice", null, false);

            // The argument goes back to its pool at once, so it must not be null and must not be
            // used after opening.
            arg.Clean();
        }

        protected override void Purge()
        {
            base.Purge();
            this.mAnItemList.Clear();
            this.mAnItemList = null;
            this.mAnswerInfoDic.Clear();
            this.mAnswerInfoDic = null;
        }

        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        [Serializable]
        private class ItemAssets
        {
            public string Key;
            public Sprite[] Pics;
        }

        [Serializable]
        private class SubjectBlockParam : ISubjectParam
        {
            /// <summary>
            /// Field names match the snake_case keys of each entry in the config's blocks array,
            /// which JsonUtility fills. The properties expose those fields through ISubjectParam.
            /// </summary>
            public Vector2 ItemOffset => new Vector2(this.offset_x, this.offset_y);
            public float DefaultHeight => this.default_height;
            public string BlockTitle => this.block_title;
            public string BlockKey => this.block_key;

            public IQuestionParam[] Items
            {
                get
                {
                    IQuestionParam[] p = this.items;
                    return p;
                }
            }

            public float offset_x;
            public float offset_y;
            public float default_height;
            public string block_title;
            public string block_key;
            public QuestionItemParam[] items;
        }

        [Serializable]
        private class QuestionItemParam : IQuestionParam
        {
            string IQuestionParam.ItemKey => this.item_key;
            float IQuestionParam.ScrollPos => this.scroll_pos;
            string IQuestionParam.ItemContent => this.item_content;

            public string item_key;
            public float scroll_pos;
            public string item_content;
        }
    }
}
