/*
 * Drives a study-way button's visuals from a ButtonState. Setting buttonState stores the value and
 * at once toggles the button's interactability and its five state images. The field's initial
 * value is not applied to the visuals until the property is first set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class StudyWayButton : MonoBehaviour
    {
        public Button m_Button;
        public Image m_Normal;
        public Image m_Activate;
        public Image m_UnActivate;
        public Image m_Lock;
        public Image m_UnLock;

        private ButtonState mButtonState;

        public ButtonState buttonState
        {
            get { return mButtonState; }
            set
            {
                mButtonState = value;
                SetButtonState(mButtonState);
            }
        }

        /// <summary>
        /// Each case turns on its own images and turns the rest off. Normal shows Normal and UnLock
        /// with the button disabled. Activate shows only Activate and is the one interactable
        /// state. UnActivate shows UnActivate and Lock, disabled. Any other value leaves everything
        /// unchanged. All six referenced components must be assigned, or the matching case throws.
        /// </summary>
        private void SetButtonState(ButtonState _buttonState)
        {
            switch (_buttonState)
            {
                case ButtonState.Normal:
                    m_Button.interactable = false;
                    m_Normal.gameObject.SetActive(true);
                    m_UnLock.gameObject.SetActive(true);

                    m_Lock.gameObject.SetActive(false);
                    m_Activate.gameObject.SetActive(false);
                    m_UnActivate.gameObject.SetActive(false);
                    break;
                case ButtonState.Activate:
                    m_Button.interactable = true;
                    m_Activate.gameObject.SetActive(true);

                    m_Normal.gameObject.SetActive(false);
                    m_UnLock.gameObject.SetActive(false);
                    m_Lock.gameObject.SetActive(false);
                    m_UnActivate.gameObject.SetActive(false);
                    break;
                case ButtonState.UnActivate:
                    m_Button.interactable = false;
                    m_UnActivate.gameObject.SetActive(true);
                    m_Lock.gameObject.SetActive(true);

                    m_Normal.gameObject.SetActive(false);
                    m_UnLock.gameObject.SetActive(false);
                    m_Activate.gameObject.SetActive(false);
                    break;
                default:
                    break;
            }
        }
    }
}
