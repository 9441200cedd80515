/*
 * Shows a view by shrinking a mask around it. Once the IOC containers are ready, it subscribes to
 * three notices and to the effect's completion. AddReadyShowUI activates the mask, moves the given
 * view under it and starts a rect-size effect that shrinks the mask from 2400×3000 to zero over
 * 0.8 seconds. When the effect completes, the view goes back to its previous parent, the mask is
 * hidden and collapsed, and NOTICE_MASK_TRANSFER_END is sent. ShowUIByMask only reruns the effect,
 * and DestroyShowMask destroys the object.
 */
using Jalnera.Applications.UI;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using UnityEngine;

namespace Jalnera.Game
{
    public class UIShowFromMask : MonoBehaviour
    {
        [SerializeField]
        private IView m_UIReadyToShow;

        [SerializeField]
        private RectTransform m_MaskUITF;

        [SerializeField]
        private UIEffectComponent m_ShowEffect;

        private Transform mParentTFPrev;

        private void Awake()
        {
            // Starts hidden. Notices are registered only after the containers are ready, so
            // notices sent before that are not received.
            gameObject.SetActive(false);
            IOCManager.OnContainersReady(OnContainerReady);
        }

        private void OnContainerReady()
        {
            m_ShowEffect.AddCompletionEvent(OnMaskShowFinish);
            IOCExtensions.AddNotices(AddReadyShowUI);
            IOCExtensions.AddNotices(ShowUIByMask);
            IOCExtensions.AddNotices(DestroyShowMask);
        }

        private void OnDestroy()
        {
            IOCExtensions.RemoveNotices(AddReadyShowUI);
            IOCExtensions.RemoveNotices(ShowUIByMask);
            IOCExtensions.RemoveNotices(DestroyShowMask);
        }

        private void OnMaskShowFinish()
        {
            // Restores the view to the parent recorded in AddReadyShowUI. This expects a view to
            // have been added, as does ShowUIByMask, which only restarts the effect.
            Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_MASK_TRANSFER_END);
            gameObject.SetActive(false);
            m_UIReadyToShow.transform.SetParent(mParentTFPrev);
            SetMaskUISize(0, 0);
        }

        [RegisterNotification(Consts.NOTICE_SHOW_UI_BY_MASK)]
        private void ShowUIByMask(ref INotice param)
        {
            SetMaskValue();
            m_ShowEffect.StartEffect();
        }

        [RegisterNotification(Consts.NOTICE_ADD_READY_SHOW_UI_FROM_MASK)]
        private void AddReadyShowUI(ref INotice param)
        {
            gameObject.SetActive(true);
            SetMaskUISize(0, 0);
            // The notice must carry an IValueHolder<IView>; otherwise the cast yields null and
            // this line throws.
            m_UIReadyToShow = (param as IValueHolder<IView>).GetValue();
            // The parent is saved before reparenting so OnMaskShowFinish can put the view back in
            // its original place.
            mParentTFPrev = m_UIReadyToShow.transform.parent;
            m_UIReadyToShow.transform.SetParent(transform);
            if (!m_UIReadyToShow.gameObject.activeSelf)
            {
                m_UIReadyToShow.gameObject.SetActive(true);
            }
            SetMaskValue();
            m_ShowEffect.StartEffect();
        }

        /// <summary>
        /// Forces the RectSize creator and creates the chosen info if it is missing. The chosen
        /// info is cast to RectEffectInfo; if it is of another type, the cast yields null and the
        /// next line throws. The start and end sizes, 0.8-second duration and linear curve are
        /// rewritten on every call.
        /// </summary>
        private void SetMaskValue()
        {
            m_ShowEffect.EffectCreaterType = EffectCreaterType.RectSize;
            if (m_ShowEffect.ChoosenEffectInfo == null)
                m_ShowEffect.SetEffectInfoByCreateType();
            RectEffectInfo temp = m_ShowEffect.ChoosenEffectInfo as RectEffectInfo;
            temp.start = new Vector2(2400, 3000);
            temp.end = Vector2.zero;
            m_ShowEffect.EffectCreaterInfo.rectEffectInfo = temp;
            m_ShowEffect.EffectCreaterInfo.InitWhenAwake();
            m_ShowEffect.ChoosenEffectInfo.totalTime = 0.8f;
            m_ShowEffect.ChoosenEffectInfo.effectCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        }

        /// <summary>
        /// Both calls pass zeros, which collapses the mask rect.
        /// </summary>
        private void SetMaskUISize(float w, float h)
        {
            Vector2 temp = m_MaskUITF.sizeDelta;
            temp.y = w;
            temp.x = h;
            m_MaskUITF.sizeDelta = temp;
        }

        [RegisterNotification(Consts.NOTICE_SHOW_UI_DESTROY)]
        private void DestroyShowMask(ref INotice param)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
    }
}
