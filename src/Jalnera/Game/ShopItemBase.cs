/*
 * Defines the shared base for shop cards. Each card wires m_BuyBtn in Init and overrides the price
 * and lesson setters to format its own labels. The base versions only store strings, or, for
 * LessonCount, discard the value. Dispose removes every buy-button listener.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public abstract class ShopItemBase : MonoBehaviour
    {
        [SerializeField]
        protected Button m_BuyBtn;

        [SerializeField]
        protected Text m_Description;

        public abstract void Init();

        public UnityAction ClickCallback { protected get; set; }

        public Transform Parent
        {
            set
            {
                // This SetParent keeps the world position. The scale is then reset to one.
                transform.SetParent(value);
                transform.localScale = Vector3.one;
            }
        }

        public string GiveLessonCount { get; set; }

        public string Description { set => m_Description.text = value; }

        public virtual string Title { get; set; }

        public virtual string Price { get; set; }

        public virtual string OriginPrice { get; set; }

        public virtual string AveragePrice { get; set; }

        public virtual string LessonCount { set { } }

        public virtual void Dispose() => m_BuyBtn.onClick.RemoveAllListeners();
    }
}
