/*
 * Factory classes that each turn a target Transform into one kind of IPartsEffect. A caller picks
 * the effect type by picking a creator, then builds a fresh effect for any number of targets.
 * Every GetEffect call returns a new effect object. The alpha and color creators also carry a list
 * of Images, which they hand to each effect they build; their Release clears that reference on the
 * creator.
 */
using Jalnera.Applications.Interfaces;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    /* DOTween中动画效果接口：
     * DO开头的属性不能直接使用，高级使用可以从构造传入
          * DoTweenPro.RectTransform：宽，高，位置，布局，Pivot（缩放、旋转中心），旋转，缩放
          * DOTweenPro.Shadow：颜色，模糊
          * DOTweenPro.Transfrom：位置，旋转，缩放，大小
          * DOTweenPro.Graphic： 颜色
          * DOTweenPro.Image：颜色，Fill amount
          * DOTweenPro.MaterialColor：材质颜色
          * DOTweenPro.MoveParticleZ: 粒子Z轴的移动
          * DOTweenPro.Text：Text的颜色
     */
    public abstract class EffectCreater
    {
        public abstract IPartsEffect GetEffect(Transform target);
        /// <summary>
        /// The default Release does nothing; creators that hold references override it to drop
        /// them.
        /// </summary>
        public virtual void Release() { }
    }

    /// <summary>
    /// 空特效，用于特效栏上的默认项
    /// </summary>
    public class UIEffectDefaultCreater : EffectCreater
    {
        public override IPartsEffect GetEffect(Transform target)
        {
            return new UIEffectEmpty(target);
        }
    }

    public class UIEffectScaleCreater : EffectCreater
    {
        public override IPartsEffect GetEffect(Transform target)
        {
            return new UIEffectScale(target);
        }
    }

    public class UIEffectRotateCreater : EffectCreater
    {
        public override IPartsEffect GetEffect(Transform target)
        {
            return new UIEffectRotation(target, true);
        }
    }

    public class UIEffectRectSizeCreater : EffectCreater
    {
        public override IPartsEffect GetEffect(Transform target)
        {
            return new UIEffectRectSize(target);
        }
    }


    public class UIEffectDoTweenCreater : EffectCreater
    {
        public override IPartsEffect GetEffect(Transform target)
        {
            return new UIEffectDotween(target);
        }
    }

    public class UIEffectPositoinCreater : EffectCreater
    {
        public override IPartsEffect GetEffect(Transform target)
        {
            return new UIEffectPosition(target, true);
        }
    }

    public class UIEffectRectPositoinCreater : EffectCreater
    {
        public override IPartsEffect GetEffect(Transform target)
        {
            return new UIEffectRectPosition(target);
        }
    }



    /// <summary>
    /// 透明度特效创建
    /// </summary>
    public class UIEffectAlphaCreater : EffectCreater
    {
        public List<Image> AlphableImages { get; set; }
        public override IPartsEffect GetEffect(Transform target)
        {
            // Every effect built receives the same list instance, so images added to the creator's
            // list later also reach those effects.
            return new UIEffecteAlpha(target)
            {
                AlphableImages = AlphableImages
            };
        }
        public override void Release()
        {
            base.Release();
            // Only the creator's reference is cleared; effects already built keep the list they
            // were given.
            AlphableImages = null;
        }
    }



    public class UIEffectColorCreater : EffectCreater
    {
        public List<Image> TargetImages { get; set; }

        public override IPartsEffect GetEffect(Transform target)
        {
            // As with the alpha creator, all built effects share this one list reference.
            return new UIEffectColor(target)
            {
                TargetImages = TargetImages
            };
        }

        public override void Release()
        {
            base.Release();
            // Effects built earlier still hold the list after this.
            TargetImages = null;
        }
    }
}
