/*
 * Fills the text with a formatted day count. On PlayAnimation it tweens the image's scale to 1
 * over 4 seconds, shaped by mCurve, and CoverAnimation triggers this when its clip starts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class DeadlineAnimation : MonoBehaviour
    {
        [SerializeField] Transform mImage;
        [SerializeField] AnimationCurve mCurve;
        [SerializeField] Text mText;
        void Start()
        {
            InitAnimation();
        }
        public void InitAnimation()
        {
            var leftDay = "5";
            mText.text = string.Format("剩余{0}天", leftDay);
        }
        public void PlayAnimation()
        {
            mImage.DOScale(1f, 4f).SetEase(mCurve);
        }
    }
}
