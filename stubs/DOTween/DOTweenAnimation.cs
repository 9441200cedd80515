// Stand-in for DOTween Pro's DG.Tweening.DOTweenAnimation and DG.Tweening.Core.ABSAnimationComponent
// (DOTween is not on this machine): a component that makes one tween of its object from its settings
// when it wakes (move, rotate, scale, fade or colour), plays it at once when autoPlay is set, and can
// play or restart it later.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        /// <summary>The tween the component made (null before it woke or when it has nothing to tween).</summary>
        public Tween tween;
    }
}

namespace DG.Tweening
{
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale, Fade, Color }

    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType;
        /// <summary>What is tweened: a Graphic, CanvasGroup or SpriteRenderer for Fade/Color; null: this object.</summary>
        public Component target;
        public string id = "";
        public float duration = 1f;
        public float delay;
        public int loops = 1;
        public LoopType loopType;
        public Ease easeType = Ease.OutQuad;
        /// <summary>When set, eases by this curve instead of easeType.</summary>
        public AnimationCurve easeCurve;
        public bool isFrom, isRelative, autoPlay = true, autoKill = true;
        public Vector3 endValueV3;
        public float endValueFloat;
        public Color endValueColor = Color.white;

        void Awake()
        {
            CreateTween();
        }

        void CreateTween()
        {
            if (tween != null) return;
            Tween t = Make();
            if (t == null) return;
            t.id = id;
            t.isRelative = isRelative && !isFrom;
            t.SetDelay(delay).SetLoops(loops, loopType).SetAutoKill(autoKill);
            if (easeCurve != null) t.SetEase(easeCurve); else t.SetEase(easeType);
            if (!autoPlay) t.Pause();
            tween = t;
        }

        Tween Make()
        {
            Transform tr = target != null ? target.transform : transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: return From(tr.DOMove(endValueV3, duration));
                case DOTweenAnimationType.LocalMove: return From(tr.DOLocalMove(endValueV3, duration));
                case DOTweenAnimationType.Rotate: return From(tr.DORotate(endValueV3, duration));
                case DOTweenAnimationType.LocalRotate: return From(tr.DOLocalRotate(endValueV3, duration));
                case DOTweenAnimationType.Scale: return From(tr.DOScale(endValueV3, duration));
                case DOTweenAnimationType.Fade:
                    if (Find<CanvasGroup>() is CanvasGroup g) return From(g.DOFade(endValueFloat, duration));
                    if (Find<Graphic>() is Graphic gr) return From(gr.DOFade(endValueFloat, duration));
                    if (Find<SpriteRenderer>() is SpriteRenderer sr) return From(sr.DOFade(endValueFloat, duration));
                    return null;
                case DOTweenAnimationType.Color:
                    if (Find<Graphic>() is Graphic cg) return From(cg.DOColor(endValueColor, duration));
                    if (Find<SpriteRenderer>() is SpriteRenderer cs) return From(cs.DOColor(endValueColor, duration));
                    return null;
                default: return null;
            }
        }

        T Find<T>() where T : Component
        {
            return target is T t ? t : (target != null ? target.GetComponent<T>() : GetComponent<T>());
        }

        TweenerCore<T1, T2, P> From<T1, T2, P>(TweenerCore<T1, T2, P> t) where P : struct
        {
            return isFrom ? t.From(isRelative) : t;
        }

        public void DOPlay()
        {
            tween.Play();
        }

        /// <summary>Restarts every live tween with this id.</summary>
        public void DORestartById(string id)
        {
            foreach (var t in new System.Collections.Generic.List<Tween>(TweenManager.Live))
                if (Equals(t.id, id)) t.Restart();
        }
    }
}
