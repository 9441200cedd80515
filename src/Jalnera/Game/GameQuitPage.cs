/*
 * Quit screen with two timers. Holding the press on the target for m_TouchTime seconds exits the
 * application. Going m_QuitTime seconds without a hold opens the start page. Two per-frame
 * callbacks are registered with GameUpdater: UpdateQuit runs while the page is open, and
 * UpdateTouch only while a press that began on the target is held. Releasing anywhere resets the
 * hold progress, and closing removes both callbacks.
 */
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class GameQuitPage : UIPage, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private float m_TouchTime = 3;
        [SerializeField]
        private float m_QuitTime = 5;
        [SerializeField]
        private Image m_TouchProgress = null;
        [SerializeField]
        private GameObject m_Target = null;

        private float mTime;
        private float mQuitTime;
        private bool mIsTouching;

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            // Each open restarts the idle countdown.
            mQuitTime = 0;
            Singletons<GameUpdater>.Instance.Add(UpdateQuit, string.Empty);
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);

            Singletons<GameUpdater>.Instance.Remove(UpdateQuit, string.Empty);
            Singletons<GameUpdater>.Instance.Remove(UpdateTouch, string.Empty);
            m_TouchProgress.fillAmount = 0;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Raycasts all UI under the pointer, so a press counts when the target appears
            // anywhere in the hit list, not only as the topmost hit.
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            var item = results.Find(result => result.gameObject == m_Target);

            // RaycastResult is a struct, so Find returns a default value with a null gameObject
            // when nothing matches.
            if (item.gameObject != null)
            {
                Singletons<GameUpdater>.Instance.Add(UpdateTouch, string.Empty);
                mIsTouching = true;

                // Starting a hold also restarts the idle countdown.
                mQuitTime = 0;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Release cancels the hold wherever it started and empties the progress bar.
            Singletons<GameUpdater>.Instance.Remove(UpdateTouch, string.Empty);
            mTime = 0;
            mIsTouching = false;
            m_TouchProgress.fillAmount = 0;
        }

        private void UpdateTouch(int t)
        {
            mTime += Time.deltaTime;
            // Lerp clamps the fraction to 0..1. With m_TouchTime at 3, a 1.5-second hold gives
            // 0.5, and the value is exactly 1 once mTime reaches m_TouchTime.
            float t0 = Mathf.Lerp(0, 1, mTime / m_TouchTime);
            m_TouchProgress.fillAmount = t0;
            if (t0 == 1)
            {
                // The pointer is checked again at completion. Quitting needs the mouse position to
                // still be over the target; otherwise the hold simply ends.
                var results = new List<RaycastResult>();
                var eventData = new PointerEventData(EventSystem.current);
                eventData.position = Input.mousePosition;
                EventSystem.current.RaycastAll(eventData, results);
                var item = results.Find(result => result.gameObject == m_Target);

                if (item.gameObject != null)
                {
                    Application.Quit();
                }

                // Whether or not the app quits, the hold callback stops and needs a new press to
                // start again.
                Singletons<GameUpdater>.Instance.Remove(UpdateTouch, string.Empty);
                mTime = 0;
            }
        }

        private void UpdateQuit(int t)
        {
            // The idle timer advances only while no hold is in progress.
            if (!mIsTouching)
            {
                mQuitTime += Time.deltaTime;
                if (mQuitTime > m_QuitTime)
                {
                    UIService<UIManager>.Instance.OpenUI("GameStartPage");
                }
            }
        }

        public override UIMaskMode MaskLucenyType
        {
            get
            {
                return UIMaskMode.ImPenetrable;
            }
        }
    }
}
