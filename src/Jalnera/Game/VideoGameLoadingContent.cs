/*
 * Shows one text block and hides it with DOTween. InitContent activates the object and fades the
 * text out after a 3 s delay. HideContentComplete then deactivates it, restores the text alpha and
 * fires the stored callback. MarkFlash tweens the mark's colour with a short pulse before
 * HideContent fades the CanvasGroup into the same completion step.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class VideoGameLoadingContent : MonoBehaviour
    {
        public Image icon;
        public Text content;
        public Image mark;

        private RectTransform rtf;
        private CanvasGroup cg;
        public Color startColor;
        public Color endColor;

        private UnityAction contentHideComplete;

        /// <summary>
        /// 初始化单个文字块
        /// </summary>
        /// <param name="_contentHideComplete">文字块显示完成回调</param>
        public void InitContent(UnityAction _contentHideComplete = null)
        {
            contentHideComplete = _contentHideComplete;
            this.gameObject.SetActive(true);
            content.DOFade(0f, 1f).SetDelay(3).OnComplete(HideContentComplete);
        }

        private void MarkFlash()
        {
            mark.color = startColor;
            mark.gameObject.SetActive(true);
            mark.DOColor(endColor, 1.5f).SetEase(Ease.Linear).OnComplete(HideContent);
            // Scales to 0.9 and back over 0.7 s in all, inside the 1.5 s colour tween.
            mark.transform.DOScale(0.9f,0.35f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
        }

        private void HideContent()
        {
            cg.DOFade(0, 0.8f).OnComplete(HideContentComplete);
        }

        private void HideContentComplete()
        {
            this.gameObject.SetActive(false);
            // A duration of 0 sets the alpha back to 1 at once.
            content.DOFade(1f, 0);
            if (contentHideComplete != null)
            {
                // Clearing the field before Invoke makes each callback fire once and lets a
                // callback install a new one.
                var callback = contentHideComplete;
                contentHideComplete = null;
                callback.Invoke();
            }
        }

        private void GetComponent()
        {
            if (rtf == null) rtf = GetComponent< RectTransform>();
            if (cg == null) cg = GetComponent<CanvasGroup>();
        }
    }
}
