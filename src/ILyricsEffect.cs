using DG.Tweening;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// An effect that shows one lyric line: after delay it runs for duration, then calls completion.
/// </summary>
public interface ILyricsEffect
{
    void StartRunning(float delay, float duration, TweenCallback completion = null);

    /// <summary>
    /// tf is the line's transform, wordTF the transform of its words.
    /// </summary>
    void SetRectTF(ref RectTransform tf, ref RectTransform wordTF);

    /// <summary>
    /// The animation shown while waiting for the line.
    /// </summary>
    void SetSpineAni(ref SkeletonGraphic waitAni);
}
