/*
 * Picture slide unit that can be dimmed by a mask and forwards clicks on its share button to the
 * onClick event. Init stores the mask's starting alpha, and IsGray later fades the mask between
 * that alpha and zero.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera.Framework.Tools;


namespace Jalnera.Game
{
	public class PicItem : SlideUnit
    {

        [SerializeField]
        private Image m_Mask;
        [SerializeField]
        private Image m_Pic;
        [SerializeField]
        private Button m_Share;

        private float mAlpha;
        public int Day { get; set; }

        public Sprite PicSprite { set { m_Pic.sprite = value; } }

        public event UnityAction onClick;
        public bool IsGray
        {
            set
            {
                // The mask's raycastTarget doubles as the current gray state, so setting the same
                // value twice does nothing. While gray, the mask is faded in over 0.1 s and
                // catches clicks.
                if (m_Mask.raycastTarget != value)
                {
                    TweenUtils.FadeTo(m_Mask, value?mAlpha:0, 0.1f, EaseType.Linear);
                    m_Mask.raycastTarget = value;
                }

            }
        }

        public Vector3 ItemScale {
            get {
                return transform.localScale;
            }
            set {
                transform.localScale = value;
            }
        }

        public override void Init()
        {
            base.Init();
            mAlpha = m_Mask.color.a;
            m_Share.onClick.AddListener(() => {
                if (onClick != null)
                {
                    onClick();
                }
            });
        }
        

    }   
}
