/*
 * Drives one card in a slide list. UpdateContent fills or clears its picture, word image and word
 * audio, PlayGameAudio plays that audio, and InitEffectPlay moves the card into place with a
 * DOTween tween. Init has to run first, so that the background's inspector colour is cached and
 * restored on each content update.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 字词卡滑动元素：显示一张字词卡（图片与文字），居中时可播放单词读音；
    /// 未拥有的卡由页面盖上遮罩与锁图标，新卡显示新图标。
    /// </summary>
    public class WordCardItem : SlideUnit
    {
        [SerializeField]
        private Image m_BackGround;
        [SerializeField]
        private Image m_CardTexture;
        [SerializeField]
        private Image m_CardWord;
        [SerializeField]
        private AudioSource m_Audio;

        /// <summary>
        /// 未拥有时的遮罩
        /// </summary>
        public Image MaskGround;
        /// <summary>
        /// 锁图标
        /// </summary>
        public Image lockIcon;
        /// <summary>
        /// 新卡图标
        /// </summary>
        public Image newIcon;

        /// <summary>
        /// 当前卡片的单词名（无内容时为空）
        /// </summary>
        [HideInInspector]
        public string cardName = string.Empty;

        /// <summary>
        /// Stays white until Init reads the background's inspector colour.
        /// </summary>
        private Color mBackGroundColor = Color.white;
        private AudioClip mWordAudio;

        public Vector3 ItemScale
        {
            get { return transform.localScale; }
            set { transform.localScale = value; }
        }

        public override void Init()
        {
            base.Init();
            if (m_BackGround != null)
            {
                mBackGroundColor = m_BackGround.color;
            }
        }

        /// <summary>
        /// 显示卡片内容；data 为空时清空卡片
        /// </summary>
        public void UpdateContent(CardItemData data)
        {
            if (data == null)
            {
                // The clear path leaves the background colour unchanged; only a filled card
                // restores the cached colour.
                cardName = string.Empty;
                mWordAudio = null;
                SetSprite(m_CardTexture, null);
                SetSprite(m_CardWord, null);
                return;
            }
            cardName = data.cardWordName;
            mWordAudio = data.cardWordAudio;
            SetSprite(m_CardTexture, data.cardTexture);
            SetSprite(m_CardWord, data.cardWord);
            SetBackGroundColor(mBackGroundColor);
        }

        public void SetBackGroundColor(Color color)
        {
            if (m_BackGround != null)
            {
                m_BackGround.color = color;
            }
        }

        /// <summary>
        /// 播放单词读音
        /// </summary>
        public void PlayGameAudio()
        {
            if (m_Audio == null || mWordAudio == null)
            {
                return;
            }
            // Assigning the clip and calling Play restarts the sound from the beginning if it was
            // already playing.
            m_Audio.clip = mWordAudio;
            m_Audio.Play();
        }

        /// <summary>
        /// 入场：从 srcPoint 移到 detPoint
        /// </summary>
        public void InitEffectPlay(Vector2 srcPoint, Vector2 detPoint, float duration)
        {
            // The Vector2 points convert to Vector3 with z = 0, so the card is also moved to depth
            // 0.
            transform.localPosition = srcPoint;
            // Ease.OutQuad starts fast and slows down as the card reaches detPoint.
            transform.DOLocalMove(detPoint, duration).SetEase(Ease.OutQuad);
        }

        private static void SetSprite(Image image, Sprite sprite)
        {
            if (image != null)
            {
                image.sprite = sprite;
                // Hiding the Image when it has no sprite avoids drawing a plain rectangle in its
                // place.
                image.enabled = sprite != null;
            }
        }
    }
}
