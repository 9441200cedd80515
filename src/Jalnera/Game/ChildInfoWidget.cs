/*
 * Child profile panel that hangs on a 2D spring and slides down when pulled. Drag notices switch
 * the spring's physics off and back on. UpdateLinePos, ticked every frame while open, draws the
 * line between the two ends and opens the panel once the stretch passes the joint distance.
 * Opening fills in the name, a downloaded or gender-default head, and a scrolling name when the
 * name is long. The reward count is fetched by a net command at most once per open, either on the
 * first pull or on close.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Spine.Unity;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class ChildInfoWidget : GameUIWidget
    {
        [SerializeField]
        private float m_TextAniTime = 4f;
        [SerializeField]
        private AnimationCurve m_Curve;
        [SerializeField]
        [Range(0.1f, 5f)]
        private float m_EnableSpringTweenTime = 0.1f;
        [SerializeField]
        private float m_Time = 2f;
        [SerializeField]
        private RectTransform m_Target;
        [SerializeField]
        private Image m_HeadPicture;
        [SerializeField]
        private Image m_defaultHead;
        [SerializeField]
        private Sprite[] m_DefautHeadPics;
        [SerializeField]
        private Text m_ChildName;
        [SerializeField]
        private Text m_SunflowerNumber;
        [SerializeField]
        private Animation m_WidgetAni;
        [SerializeField]
        private Animation m_TextAnimation;
        [SerializeField]
        private LineRenderer m_Line;
        [SerializeField]
        private Transform[] m_Bothends;
        [SerializeField]
        private Rigidbody2D m_SpringRg;
        [SerializeField]
        private SpringJoint2D m_SpringJoint;
        [SerializeField]
        private SkeletonGraphic m_Loading;
        private float mTimeCount = 0f;
        private JSONObject mConfig;
        private Vector2 mCurrentPos = Vector2.zero;
        private Vector2 mTargetPos = Vector2.zero;

        /// <summary>
        /// mIsvisable tracks whether the panel has slid down, and mIsDraging is set while the
        /// spring is disabled. mIsGetReward marks that the reward count was requested during this
        /// open. mIsMaskAlreadyRaycast records that the mask raycast was already on when dragging
        /// began.
        /// </summary>
        private bool mIsvisable = false;
        private bool mIsDraging = false;
        private bool mIsGetReward = false;
        private bool mIsMaskAlreadyRaycast = false;

        protected override void Init()
        {
            base.Init();
            mNoticeMgr.Register(Consts.NOTICE_CHILDINFO_ENABLE_SPRING, EnableSpring);
            mNoticeMgr.Register(Consts.NOTICE_CHILDINFO_DISABLE_SPRING, DisableSpring);
            mNoticeMgr.Register(Consts.NOTICE_CLOSE_CHILDINFO_WIDGET, CloseSelf);
            mConfig = AssetBundlesManager.Instance.GetClientConfig(GetType().Name);

            // Builds two legacy clips at runtime: "visable" moves anchored y from 44 to -58.5 in
            // 0.2s, and "invisable" moves it back. The empty path targets the GameObject that
            // holds m_WidgetAni.
            AnimationClip animVisable = new AnimationClip();
            animVisable.legacy = true;
            animVisable.wrapMode = WrapMode.Once;
            animVisable.name = "visable";
            AnimationCurve curve = AnimationCurve.Linear(0f, 44f, 0.2f, -58.5f);
            animVisable.SetCurve("", typeof(RectTransform), "m_AnchoredPosition.y", curve);
            m_WidgetAni.AddClip(animVisable, animVisable.name);

            AnimationClip animInvisable = new AnimationClip();
            animInvisable.legacy = true;
            animInvisable.wrapMode = WrapMode.Once;
            animInvisable.name = "invisable";
            curve = AnimationCurve.Linear(0f, -58.5f, 0.2f, 44f);
            animInvisable.SetCurve("", typeof(RectTransform), "m_AnchoredPosition.y", curve);
            m_WidgetAni.AddClip(animInvisable, animInvisable.name);
        }

        private void CloseSelf(ref INotice param)
        {
            Close();
        }

        private void DisableSpring(ref INotice param)
        {
            mIsDraging = true;
            m_SpringRg.simulated = false;
            // Turns the mask raycast on only if it was off; otherwise notes that it was already
            // on, so EnableSpring leaves it on.
            if (!mUIMgr.IsMaskRaycast)
            {
                mUIMgr.IsMaskRaycast = true;
            }
            else
            {
                mIsMaskAlreadyRaycast = true;
            }
        }
        private void EnableSpring(ref INotice param)
        {
            // Slides the panel back up if the drag opened it, restores physics, and plays the
            // "spring_sound" config entry after m_EnableSpringTweenTime seconds.
            if (mIsvisable)
            {
                m_WidgetAni.Play("invisable");
            }
            mIsDraging = false;
            m_SpringRg.simulated = true;
            mIsvisable = false;
            TweenUtils.Timer(m_EnableSpringTweenTime, () =>
            {
                MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var("PlayAudio", mConfig["spring_sound"].str), "SoundNotice", null, false);
            });
            if (mIsMaskAlreadyRaycast)
            {
                mIsMaskAlreadyRaycast = false;
            }
            else
            {
                mUIMgr.IsMaskRaycast = false;
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            UIChildInfoArg _arg = arg as UIChildInfoArg;
            // Profile data is applied only when the argument asks for it; otherwise the previous
            // name and head stay.
            if (_arg != null && _arg.IsUpdateChildInfo)
            {
                if (!string.IsNullOrEmpty(mProfileProxy.ChildNickName))
                {
                    m_ChildName.text = mProfileProxy.ChildNickName;
                    if (string.IsNullOrEmpty(mProfileProxy.HeadUrl))
                    {
                        m_defaultHead.enabled = true;
                        // Gender "1" selects the first default picture, and any other value
                        // selects the second.
                        if (mProfileProxy.ChildGender == "1")
                        {
                            m_defaultHead.sprite = m_DefautHeadPics[0];
                        }
                        else
                        {
                            m_defaultHead.sprite = m_DefautHeadPics[1];
                        }
                    }
                    else
                    {
                        m_defaultHead.enabled = false;
                        StartCoroutine(GetHeadTexture(mProfileProxy.HeadUrl));
                    }
                    SetNameAnimation();
                }
                else
                {
                    m_ChildName.text = "Null";
                }
                // Clears the argument once its data has been used.
                arg.Clean();
            }
            // Line tracking runs every tick while open and is removed in OnClose.
            GameUpdater.Instance.Add(UpdateLinePos);
        }

        public void UpdateLinePos(int t)
        {
            m_Line.SetPosition(0, m_Bothends[0].position);
            m_Line.SetPosition(1, m_Bothends[1].position);
            if (mIsDraging && !mIsvisable)
            {
                // Opens the panel when the spring is stretched more than 1 unit past the joint
                // distance; e.g. with distance 2 it opens beyond 3. The reward count is requested
                // at most once per open.
                if (Vector3.Distance(m_Bothends[0].position, m_Bothends[1].position) > m_SpringJoint.distance + 1)             //表示开启界面
                {
                    mIsvisable = true;
                    m_WidgetAni.Play("visable");
                    if (!mIsGetReward)
                    {
                        mIsGetReward = true;
                        GetRewardCount();
                    }
                }
            }
        }

        private IEnumerator GetHeadTexture(string url)
        {
            var request = UnityEngine.Networking.UnityWebRequest.Get(url);
            yield return request.SendWebRequest();
            byte[] bytes = request.downloadHandler.data;
            // An empty download falls back to the gender-based default head, as in OnOpen.
            if (bytes == null || bytes.Length == 0)
            {
                m_defaultHead.enabled = true;
                if (mProfileProxy.ChildGender == "1")
                {
                    m_defaultHead.sprite = m_DefautHeadPics[0];
                }
                else
                {
                    m_defaultHead.sprite = m_DefautHeadPics[1];
                }
            }
            else
            {
                // LoadImage resizes the 256x256 texture to the decoded image, so the sprite rect
                // uses its real width and height; the pivot is bottom-left.
                Texture2D texture = new Texture2D(256, 256);
                //-- 字节流转纹理
                if (ImageConversion.LoadImage(texture, bytes))
                {
                    m_HeadPicture.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero); //转图片
                }
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // Keeps one reward request per open: if the pull never triggered it, request now;
            // otherwise reset the flag for the next open.
            if (!mIsGetReward)
            {
                GetRewardCount();
            }
            else
            {
                mIsGetReward = false;
            }
            GameUpdater.Instance.Remove(UpdateLinePos);
        }

        private void GetRewardCount()
        {
            m_Loading.gameObject.SetActive(true);
            // The reply handler is registered before the command is sent and unregisters itself
            // when the reply arrives; the pooled notice is returned right after sending.
            mNoticeMgr.Register(Consts.NOTICE_NET_CHILD, GetChildRewardCallBack);
            NetNotice net = Pooling<NetNotice>.From();
            net.GetChildRewardCount(2, mProfileProxy.ChildID);
            NoticeManager.Instance.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_CHILD, net);
            Pooling<NetNotice>.To(net);
        }

        private void GetChildRewardCallBack(ref INotice param)
        {
            m_Loading.gameObject.SetActive(false);
            NetResultNotice notice = param as NetResultNotice;
            mNoticeMgr.Unregister(Consts.NOTICE_NET_CHILD, GetChildRewardCallBack);
            var result = notice.GetNetResult<ChildDataInfo>();
            // On failure it shows "--" and leaves the stored SunflowerNumber unchanged.
            if (notice.IsNetSuccess)
            {
                m_SunflowerNumber.text = result.reward_count;
                mProfileProxy.SunflowerNumber = result.reward_count;
            }
            else
            {
                m_SunflowerNumber.text = "--";
            }
            m_SunflowerNumber.gameObject.SetActive(true);
        }

        private void SetNameAnimation()
        {
            var p = m_ChildName.transform.parent as RectTransform;
            int textLength = GetTextLength(m_ChildName);
            // Only names wider than their parent scroll. E.g. with parent width 200, name width
            // 300 and rect.x 0, the loop moves x from 500 to 0 over m_TextAniTime seconds,
            // entering from the right.
            if (textLength > p.rect.width)
            {
                // Sizes the text rect to the measured width, inset 0 from the parent's left edge.
                m_ChildName.rectTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, textLength);
                AnimationClip animationClip = new AnimationClip();
                animationClip.legacy = true;
                animationClip.wrapMode = WrapMode.Loop;
                animationClip.name = "roll";
                Rect rect = (m_ChildName.transform as RectTransform).rect;
                AnimationCurve curve = AnimationCurve.Linear(0f, rect.x + p.rect.width + textLength, m_TextAniTime, rect.x);
                // The curve animates a child named "Name" under the Animation's GameObject.
                animationClip.SetCurve("Name", typeof(RectTransform), "m_AnchoredPosition.x", curve);
                m_TextAnimation.AddClip(animationClip, animationClip.name);
                m_TextAnimation.Play(animationClip.name);
            }
        }
        private int GetTextLength(Text text)
        {
            int width = 0;
            Font font = text.font;
            // Glyphs are requested at the text's size and style first so GetCharacterInfo has
            // data. The width is the sum of each character's advance.
            font.RequestCharactersInTexture(text.text, text.fontSize, text.fontStyle);
            CharacterInfo characterInfo = new CharacterInfo();
            char[] arr = text.text.ToCharArray();
            for (int i = 0; i < arr.Length; i++)
            {
                font.GetCharacterInfo(arr[i], out characterInfo, text.fontSize);
                width += characterInfo.advance;
            }
            return width;
        }
    }
}
