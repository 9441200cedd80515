/*
 * Writes Application.version in black to its text on every open, skipping the write when no text
 * is assigned, and drops the text reference on Purge.
 */
using Jalnera.Framework;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class VersionWidget : UIWidget
    {
        [SerializeField] private Text m_VersionText;

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            if (m_VersionText != null)
            {
                m_VersionText.color = Color.black;
                m_VersionText.text = Application.version;
            }
        }

        protected override void Purge()
        {
            base.Purge();
            m_VersionText = null;
        }
    }
}
