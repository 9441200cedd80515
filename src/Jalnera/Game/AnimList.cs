/*
 * Plays a serialized list of animation entries one after another in a coroutine, then invokes a
 * UnityEvent. Each entry drives either a Spine skeleton animation or a DOTween animation.
 * PlayAnims starts the coroutine. The coroutine finds each entry through GetCurAnim by matching
 * its index field to m_CurPlayIndex, starts it, and advances the index. Before moving on it waits
 * for a fraction (nextProcess) of that entry's length. At the end it restores the starting index
 * and invokes complete. A callback passed to PlayAnims becomes a listener on complete and stays
 * there until OnDestroy removes all listeners.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 动画列表（按顺序播放所有动画条目）
    /// </summary>
    public class AnimList : MonoBehaviour
    {
        /// <summary>
        /// Matched against each entry's index value, not its list position, so entries are played
        /// in order of consecutive index values beginning here.
        /// </summary>
        [SerializeField]
        int m_CurPlayIndex;

        /// <summary>
        /// Seconds waited once, before the first entry starts.
        /// </summary>
        [SerializeField]
        float delay;

        [SerializeField]
        List<AnimationData> m_Animations;

        /// <summary>
        /// Invoked after the last entry's wait; listeners added by PlayAnims accumulate across
        /// plays.
        /// </summary>
        [SerializeField]
        UnityEvent complete;
        /// <summary>
        /// Snapshot of the list size taken when a play starts; it sets both the number of steps and
        /// the range GetCurAnim searches.
        /// </summary>
        int m_AnimCount;

        void Start()
        {

        }

        /// <summary>
        /// 播放动画列表
        /// </summary>
        /// <param name="action">动画列表播放完毕的回调</param>
        public void PlayAnims(UnityAction action = null)
        {
            // Each call starts a separate coroutine on this component, which Unity stops if the
            // GameObject is deactivated or destroyed.
            StartCoroutine(PlayAnimList(action));
        }

        IEnumerator PlayAnimList(UnityAction action)
        {
            if (m_Animations != null)
            {
                m_AnimCount = m_Animations.Count;
                // Kept so the index can be put back after the loop.
                int startIndex = m_CurPlayIndex;

                if (action != null)
                {
                    // The listener is not removed after this play, so it remains on complete for
                    // any later play.
                    complete.AddListener(action);
                }

                yield return new WaitForSeconds(delay);

                //遍历动画序列
                for (int i = 0; i < m_AnimCount; i++)
                {
                    // The list order does not matter: the entry is the one whose index equals the
                    // current play index.
                    var animData = GetCurAnim();
                    var spineAnim = animData.animSpine;
                    var tweenAnim = animData.animTween;
                    float deltaTime = 0;

                    //spine
                    if (spineAnim != null)
                    {
                        // A Spine entry takes precedence; the tween reference is dropped and the
                        // skeleton's own loop setting is cleared, so that only the entry's isLoop
                        // applies.
                        spineAnim.AnimationName = null;
                        spineAnim.loop = false;
                        tweenAnim = null;
                        spineAnim.timeScale = animData.timescale;
                        // Replaces whatever is playing on track 0.
                        spineAnim.state.SetAnimation(0, animData.animName, animData.isLoop);
                        if(spineAnim.skeleton.data.FindAnimation(animData.animName) != null)
                        {
                            // The wait is the clip length scaled by timeScale and nextProcess; for
                            // example, a 2 s clip at timeScale 2 with nextProcess 0.5 gives (2 /
                            // 2) × 0.5 = 0.5 s. If the name is not found, the wait stays 0.
                            deltaTime = (spineAnim.skeleton.data.FindAnimation(animData.animName).Duration / spineAnim.timeScale) * animData.nextProcess;
                        }
                    }
                    //tween
                    else if (tweenAnim != null)
                    {
                        // Restarts only the tweens whose id equals animName.
                        tweenAnim.DORestartById(animData.animName);
                        float deltaDuration = 0;
                        // DOTween uses loops = -1 for infinite looping; in that case a single
                        // cycle is counted.
                        if(tweenAnim.loops != -1)
                        {
                            // For example, duration 0.5 with 3 loops gives 1.5 s, and with a 0.2 s
                            // delay the total is 1.7 s before nextProcess is applied.
                            deltaDuration = tweenAnim.duration * tweenAnim.loops;
                        }
                        else
                        {
                            deltaDuration = tweenAnim.duration;
                        }
                        deltaDuration += tweenAnim.delay;
                        deltaTime = deltaDuration * animData.nextProcess;
                    }
                    else
                    {
                        // An entry with neither a Spine nor a tween animation moves on without a
                        // timed wait.
                        deltaTime = 0;
                    }
                    // m_CurPlayIndex is restored to its starting value once the list has finished,
                    // so a second play starts from the same entry.
                    m_CurPlayIndex += 1;
                    yield return new WaitForSeconds(deltaTime);
                }

                m_CurPlayIndex = startIndex;

                if (complete != null)
                {
                    complete.Invoke();
                }
            }
        }

        /// <summary>
        /// Linear scan over the first m_AnimCount entries that returns the first match, or null
        /// when no entry carries the current index.
        /// </summary>
        AnimationData GetCurAnim()
        {
            for(int i = 0; i < m_AnimCount; i++)
            {
                if(m_Animations[i].index == m_CurPlayIndex)
                {
                    return m_Animations[ i];
                }
            }
            return null;
        }

        void OnDestroy()
        {
            Utils.Reclaim(ref m_Animations, true);
            // Drops the listeners that PlayAnims accumulated.
            complete.RemoveAllListeners();
        }
    }
}
