/*
 * Fills a Text with a localized string from LocalsManager, using m_LanguageID and the format
 * parameters. If the language asset bundle name is still empty in Awake, it waits for
 * onLanguageInited and fills the text then; otherwise it fills it at once.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    public class LanguageSource : MonoBehaviour
    {
        /// <summary>
        /// True while subscribed to onLanguageInited, so that OnDestroy unsubscribes only while
        /// that subscription is still pending.
        /// </summary>
        bool mIsInitWhenInited;

        [SerializeField]
        private Text m_UIText;
        [SerializeField]
        private string m_LanguageID;
        [SerializeField]
        private string[] m_LanguageFormatParam;

        private LocalsManager mLocalManager;

        private void Awake()
        {
            mLocalManager = Singletons<LocalsManager>.Instance;

            if (mLocalManager.languageABName.IsNullOrEmpty())
            {
                mIsInitWhenInited = true;
                mLocalManager.onLanguageInited += onLanguageInited;
            }
            else
            {
                SetLocalLanguage();
            }
        }

        private void OnDestroy()
        {
            Utils.Reclaim(ref m_LanguageFormatParam, true);
            if (mIsInitWhenInited)
            {
                mLocalManager.onLanguageInited -= onLanguageInited;
            }
            m_LanguageID = string.Empty;
            mLocalManager = null;
            m_UIText = null;
        }

        void SetLocalLanguage()
        {
            // A missing Text is skipped quietly, so the component can sit on objects without a
            // label.
            if (m_UIText != null)
            {
                m_UIText.text = mLocalManager.Language(m_LanguageID, m_LanguageFormatParam);
            }
        }

        void onLanguageInited()
        {
            // From here on, OnDestroy no longer removes the handler.
            mIsInitWhenInited = false;
            SetLocalLanguage();
        }
    }
}
