/*
 * A selectable list entry: a Toggle holds the selected state, a Text holds the label, and the ID
 * string carries whatever key the owner assigns.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public sealed class ToggleItem : MonoBehaviour
    {
        [SerializeField] private Text   m_Content    = null;
        [SerializeField] private Toggle m_Toggle     = null;
        [SerializeField] private Color[] m_StateColor = null;

        /// <summary>
        /// ID
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// 是否被选中
        /// </summary>
        public bool IsSelected
        {
            get { return m_Toggle.isOn; }
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content
        {
            get { return m_Content.text; }
            set { m_Content.text = value; }
        }

        /// <summary>
        /// 父级
        /// </summary>
        public Transform Parent
        {
            set
            {
                this.transform.SetParent(value);
                // Reparenting keeps the world scale, which can change the local scale, so the
                // local scale is set back to one afterwards.
                this.transform.localScale = Vector3.one;
            }
        }
        
        public void InitItem()
        {
            // The label colour follows the toggle only after this registers the listener. Each
            // call adds the handler again.
            m_Toggle.onValueChanged.AddListener(ItemStateChange);
        }

        private void ItemStateChange(bool arg0)
        {
            // m_StateColor needs at least two colours: index 1 is used when on, index 0 when off.
            if (arg0)
            {
                m_Content.color = m_StateColor[1];
            }
            else
            {
                m_Content.color = m_StateColor[0];
            }
        }
    }
}
