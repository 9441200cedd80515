/*
 * Wraps one picture in the answer list. The owning page parents it, swaps its sprite at native
 * size, places it by anchored position and hides it through alpha rather than by deactivating it.
 * InitItem must run first, since Height and Position2D read the RectTransform it caches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public sealed class AnswerItem : MonoBehaviour
    {
        [SerializeField] private Image m_Sprite;
        private RectTransform mRect;

        public void InitItem()
        {
            this.mRect = this.transform as RectTransform;
        }

        public Transform Parent { set { this.transform.SetParent(value); this.transform.localScale = Vector2.one; } }
        public float Height => this.mRect.rect.height;

        public bool Visable
        {
            set
            {
                var color = this.m_Sprite.color;
                if (value)
                {
                    color.a = 1;
                }
                else
                {
                    color.a = 0;
                }
                this.m_Sprite.color = color;
            }
        }

        public Sprite ItemSprite { set { this.m_Sprite.sprite = value; this.m_Sprite.SetNativeSize(); } }

        public Vector2 Position2D { set { this.mRect.anchoredPosition = value; } }
    }
}
