/*
 * Models a card made of three sprite layers that flips with two linear DOTween scale tweens. Flip
 * stores a callback and shrinks the card's X scale to 0. On completion FlipBack grows it back to
 * 1, and FlipComplete then fires the stored callback once. SetCardMaterial gives every present
 * layer the same single material.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 卡片：正面、图片、单词三层贴图和它们的层级；Flip 先把卡片横向缩到 0，
    /// 再由 FlipBack 换面放大回来，结束时 FlipComplete 调用回调
    /// </summary>
    public class CardItem : MonoBehaviour
    {
        [Header("卡片正面")]
        public SpriteRenderer forword;

        /// <summary>
        /// 卡片图片
        /// </summary>
        public SpriteRenderer texture;

        /// <summary>
        /// 卡片单词
        /// </summary>
        public SpriteRenderer word;

        /// <summary>
        /// Base sorting order for the front layer. Subclasses place the other layers relative to
        /// it.
        /// </summary>
        public int forwordSortingOrder = 15;

        public int backSortingOrder = 14;

        /// <summary>
        /// 翻牌半程的时间（秒）
        /// </summary>
        public float flipTime = 0.2f;

        /// <summary>
        /// 卡片名（单词卡 id）
        /// </summary>
        public string cardName;

        /// <summary>
        /// Holds the callback between Flip and FlipComplete. Calling Flip again before the flip
        /// ends replaces it.
        /// </summary>
        private Action mFlipCompleted;

        /// <summary>
        /// 翻牌，翻完后调用 completed
        /// </summary>
        public void Flip(Action completed)
        {
            mFlipCompleted = completed;
            // A whole flip takes twice flipTime. With the default 0.2 that is 0.4 seconds, half
            // shrinking and half growing.
            transform.DOScaleX(0, flipTime).SetEase(Ease.Linear).OnComplete(FlipBack);
        }

        /// <summary>
        /// 翻牌后半程：从横向缩为 0 放大回来
        /// </summary>
        public virtual void FlipBack()
        {
            transform.DOScaleX(1, flipTime).SetEase(Ease.Linear).OnComplete(FlipComplete);
        }

        protected virtual void FlipComplete()
        {
            // The field is cleared before the invoke, so a callback that starts another Flip
            // stores its new callback without it being wiped afterwards.
            Action completed = mFlipCompleted;
            mFlipCompleted = null;
            completed?.Invoke();
        }

        /// <summary>
        /// 各层贴图使用同一个材质
        /// </summary>
        public virtual void SetCardMaterial(Material cardM)
        {
            // One array is built and assigned to all three renderers, so each layer ends up with
            // exactly this one material. Null layers are skipped.
            Material[] materials = new Material[] { cardM };
            if (forword != null)
            {
                forword.materials = materials;
            }
            if (texture != null)
            {
                texture.materials = materials;
            }
            if (word != null)
            {
                word.materials = materials;
            }
        }
    }
}
