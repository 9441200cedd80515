/*
 * Image wrapper that stores an alpha value and marks itself valid whenever that value changes; its
 * Purge also drops the tween flag.
 */
using Jalnera.Applications.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    #region UI交互
    public class UIAlphaFader : PartsUI<Image>, IAlphaFader
    {
        public override string EntitasComponentName => "UIAlphaFader";

        private float mAlpha;

        public float A
        {
            get => mAlpha;
            set
            {
                // Assigning the same alpha leaves Vaild untouched, so only a real change marks the
                // fader for processing.
                if (mAlpha != value)
                {
                    mAlpha = value;
                    Vaild = true;
                }
            }
        }

        public bool HasTween { get; set; }

        public bool TweenTotalTime { get; set; }

        public UIAlphaFader(Image ui) : base(ui, nameof(UIAlphaFader))
        {

        }

        protected override void Purge()
        {
            base.Purge();
            HasTween = false;
        }
    }
    #endregion
}
