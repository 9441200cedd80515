// Stand-in for DOTween's tween manager (DOTween is not on this machine): holds the live tweens that are
// not inside a sequence and steps them once a frame (see DOTweenRunner for where the frames come from).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        static readonly List<Tween> sTweens = new List<Tween>();
        static readonly List<Tween> sStepping = new List<Tween>();

        internal static void Add(Tween t)
        {
            DOTweenRunner.Ensure();
            sTweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            sTweens.Remove(t);
        }

        /// <summary>Steps every live tween: scaled time, or unscaled for those set to SetUpdate(true).
        /// A tween whose target object was destroyed is dropped without callbacks.</summary>
        internal static void Update(float deltaTime, float unscaledDeltaTime)
        {
            sStepping.Clear();
            sStepping.AddRange(sTweens);
            foreach (var t in sStepping)
            {
                if (!t.active || t.sequenceParent != null) continue;
                if (t.target is Object o && o == null)
                {
                    t.onComplete = null;
                    t.Kill(false);
                    continue;
                }
                t.Step(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        /// <summary>Kills the live tweens whose target or id is the given object; returns how many.</summary>
        internal static int KillBy(object targetOrId, bool complete)
        {
            int count = 0;
            foreach (var t in sTweens.ToArray())
            {
                if (t.active && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        internal static IEnumerable<Tween> Live { get { return sTweens; } }

        /// <summary>Forgets every tween without callbacks (the world they ran in is gone).</summary>
        internal static void DropAll()
        {
            foreach (var t in sTweens) { t.active = false; t.isPlaying = false; }
            sTweens.Clear();
        }
    }
}
