using DG.Tweening;
using Jalnera.Application.Views;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.SDK;
using Jalnera.Applications.View;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Applications;

namespace Jalnera.Game
{
    /// <summary>
    /// Header of the current book read by the menu; Dispose drops only the cover sprite reference.
    /// </summary>
    public class PicBookHeaderdata : IDispose
    {
        public int bookType = 1;
        public int bookLevel = 1;
        public Sprite spriteFristPage;
        public int bookPageCount;
        public int increaseCount;

        public void Dispose()
        {
            spriteFristPage = null;
        }
    }

    /// <summary>
    /// Inspector timings for the menu opening; the Range attributes keep each delay at or above 0.2
    /// seconds.
    /// </summary>
    [Serializable]
    public struct PicbookMenuOpenEffectTimes
    {
        [SerializeField, Range(0.2f, 1)] private float m_MainPanelRecomeTime;

        [SerializeField, Range(0.2f, 1)] private float m_CoverRecomeTime;

        [SerializeField, Range(0.2f, 1)] private float m_OneModuleBookDataTime;

        [SerializeField, Header("移出持续时间"), Range(0.3f, 1)] private float m_MoveDuartion;

        public float GetMainPanelRecomeTime()
        {
            return m_MainPanelRecomeTime;
        }

        public float GetCoverRecomeTime()
        {
            return m_CoverRecomeTime;
        }

        public float GetOneModuleBookDataTime()
        {
            return m_OneModuleBookDataTime;
        }

        public float GetMoveDuartionTime()
        {
            return m_MoveDuartion;
        }
    }

    [Serializable]
    public class PicbookMenuPageImgShower : IDispose
    {
        [SerializeField] private RectTransform m_Panel;

        [SerializeField] private RectTransform m_Panel_left;

        [SerializeField] private RectTransform m_Panel_right;

        [SerializeField] private Vector2 m_OnPicbookExitMoveScale = new Vector2(1, 0);

        /// <summary>
        /// x is the left panel's target X and y the right panel's, so the default moves them 32
        /// units apart each way.
        /// </summary>
        [SerializeField, Header("面板的位移范围")] private Vector2 m_PanelMoveRange = new Vector2(-32, 32);

        public void HidePageUI()
        {
        }

        public void ActiveRightPage()
        {
            m_Panel_right.gameObject.SetActive(true);
        }

        /// <summary>
        /// The duration is passed by ref but is not changed here.
        /// </summary>
        public void MoveLeftAndRight(ref float duartion)
        {
            m_Panel_left.DOAnchorPosX(m_PanelMoveRange.x, duartion);
            m_Panel_right.DOAnchorPosX(m_PanelMoveRange.y, duartion);
        }

        public void ResetPageUI()
        {
            m_Panel.gameObject.SetActive(true);

            // Vector3.zero times any scale is still zero, so both panels always return to anchored
            // position 0.
            m_Panel_left.anchoredPosition = Vector3.zero * m_OnPicbookExitMoveScale.x;
            m_Panel_right.anchoredPosition = Vector3.zero * m_OnPicbookExitMoveScale.y;
        }

        public void Dispose()
        {
            m_Panel = null;
            m_Panel_left = null;
            m_Panel_right = null;
        }
    }

    [Serializable]
    public class PicbookMenuBtnImageShower : IDispose
    {
        /// <summary>
        /// Seconds for the button image to fade from the reset colour to the show colour.
        /// </summary>
        [SerializeField] private float m_ColorBtnImageShowTime = 0.4f;

        [SerializeField] private Color m_ColorBtnImageShowTo = new Color(1, 1, 1, 1);

        /// <summary>
        /// Alpha 0 hides the image while keeping it white, so Show only needs to fade alpha in.
        /// </summary>
        [SerializeField] private Color m_ColorBtnImageResetTo = new Color(1, 1, 1, 0);

        [SerializeField] private Image m_Target;

        public void Dispose()
        {
            m_Target = null;
        }

        public void Show()
        {
            if (m_Target != null)
            {
                m_Target.DOColor(m_ColorBtnImageShowTo, m_ColorBtnImageShowTime);
            }
        }

        public void Reset()
        {
            if (m_Target != null)
            {
                m_Target.color = m_ColorBtnImageResetTo;
            }
        }
    }

    [Serializable]
    public class PicbookModuleCallbacker : ITweenCallbackInvoker, IShowPicModuleDelayTimeStyler
    {
        /// <summary>
        /// Delay after the page slide before Show sends the notice; the Range keeps it at 0.1 to 3
        /// seconds.
        /// </summary>
        [SerializeField, Range(0.1f, 3)] private float m_ShowPicModuleDelayTime = 0.1f;

        [SerializeField] private int m_ShowNoticeName;

        [SerializeField] private PicbookMenuCom m_PicbookMenuRef;

        private List<PicbookModuleData> mModuleDataList;

        /// <summary>
        /// 获取显示图片延时时间
        /// </summary>
        public float GetShowPicModuleDelayTime()
        {
            return m_ShowPicModuleDelayTime;
        }

        /// <summary>
        /// 设置显示绘本的通知名字
        /// </summary>
        public void SetShowNoticeName(int noticeName)
        {
            m_ShowNoticeName = noticeName;
        }

        public void SetModuleData(List<PicbookModuleData> value)
        {
            mModuleDataList = value;
        }

        public void Show()
        {
            // Both the menu reference and the data list are needed; data is null if a button is
            // clicked before the delayed data fetch ran.
            if (m_PicbookMenuRef == null || mModuleDataList == null)
            {
                Singletons<Tester>.Instance.Log(-1, "error: ModuleShower's pic book menu ref or data list is null.");
                return;
            }

            m_PicbookMenuRef.Visible(false);
            // The notice is pooled: taken, filled, sent, then returned, so receivers must copy
            // what they need during Send.
            var notice = Pooling<CommonValueNotice<List<PicbookModuleData>>>.From();

            notice.SetValue(mModuleDataList);

            notice.Send(m_ShowNoticeName);

            // Returned only after Send, so the value is still set while receivers handle it.
            Pooling<CommonValueNotice<List<PicbookModuleData>>>.To(notice);

            Singletons<Tester>.Instance.Log(-1, "transition To Module");
        }

        public void InvokeTweenCallback()
        {
            Show();
        }
    }
}
