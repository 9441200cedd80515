/*
 * Binds a serialized button to a statistics handler. InitEvent stores the handler and adds it as a
 * click listener only when a button is set. After the base cleanup, Dispose removes that same
 * listener and drops the button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Statistic
{
    [System.Serializable]
    public class ClickDataInfo : EventDataInfo
    {
        public Button statisticsButton;
        private UnityAction mButtonHandler;

        public override void InitEvent(UnityAction method)
        {
            if (statisticsButton != null)
            {
                // The handler is kept so that Dispose can remove exactly this delegate from
                // onClick.
                mButtonHandler = method;
                statisticsButton.onClick.AddListener(mButtonHandler);
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            if (statisticsButton != null)
            {
                statisticsButton.onClick.RemoveListener(mButtonHandler);
                statisticsButton = null;
                mButtonHandler = null;
            }
        }
    }
}
