/*
 * Holds a level's intro and exit animations and reports their progress through three callbacks.
 * InitAnims sorts m_LevelAniList into one intro and one exit, fires onSetInitGame and may
 * auto-start the intro. StartInitGameAnim and StartPassAnim then run coroutines that wait for the
 * animation's IsNext when isCompleteNext is set, and finally invoke the matching completion
 * callback.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 进出场动画管理
    /// </summary>
    public class LevelAniManagerComponent : MonoBehaviour
    {
        public UnityEngine.Events.UnityAction onSetInitGame;
        public UnityEngine.Events.UnityAction onInitGameAnimComplete;
        public UnityEngine.Events.UnityAction onPassGameAnimComplete;

        [HideInInspector]
        public LevelAnim initGameAnim;
        [HideInInspector]
        public LevelAnim passGameAnim;

        /// <summary>
        /// 包含开场动画， T出场动画
        /// </summary>
        [SerializeField]
        private LevelAnim[] m_LevelAniList;

        public bool hasInitAnim
        {
            get
            {
                return initGameAnim != null;
            }
        }
        public bool hasPassAnim
        {
            get
            {
                return passGameAnim != null;
            }
        }

        private void OnDestroy()
        {
            // Clears both slots, passes the list to Utils.Reclaim and drops the three callbacks.
            CleaInitAndPassAnim();
            Jalnera.Framework.Tools.Utils.Reclaim(ref m_LevelAniList, true, false);
            this.onSetInitGame = null;
            this.onInitGameAnimComplete = null;
            this.onPassGameAnimComplete = null;
        }

        /// <summary>
        /// 清空进出场动画
        /// </summary>
        public void CleaInitAndPassAnim()
        {
            initGameAnim = null;
            passGameAnim = null;
        }

        /// <summary>
        /// 初始化进出场动画
        /// </summary>
        public void InitAnims()
        {
            // An empty list returns before onSetInitGame fires and leaves both slots as they were.
            int max = m_LevelAniList.Length;
            if (max == 0)
                return;

            LevelAnim anim = null;
            for (int i = 0; i < max; i++)
            {
                anim = m_LevelAniList[i];
                // Later entries overwrite earlier ones, so with two start entries the last one
                // becomes the intro.
                if (anim.isStart)
                {
                    initGameAnim = anim;
                }
                else
                {
                    passGameAnim = anim;
                }
            }

            onSetInitGame?.Invoke();

            //如果进场动画设置了自动播放
            if (initGameAnim != null && initGameAnim.isAutoPlay)
                initGameAnim.Init();
        }

        /// <summary>
        /// 开始进场动画,这个动画是装饰性作用，目标是玩家看到英雄，选择好关卡
        /// </summary>
        public void StartInitGameAnim()
        {
            // Only waits; the intro's Init is called in InitAnims, and only when isAutoPlay is
            // set.
            StartCoroutine(WaitInitGameNext());
        }

        /// <summary>
        /// 开始T出场动画
        /// </summary>
        public void StartPassAnim()
        {
            if (passGameAnim != null)
                passGameAnim.Init();
            StartCoroutine(WaitPassGameNext());
        }

        private System.Collections.IEnumerator WaitInitGameNext()
        {
            // With no intro, or one whose isCompleteNext is off, the callback fires after one
            // frame; otherwise IsNext is polled every frame until it turns true. WaitPassGameNext
            // follows the same rule for the exit animation.
            if (initGameAnim == null || !initGameAnim.isCompleteNext)
            {
                yield return null;
            }
            else
            {
                while (!initGameAnim.IsNext)
                {
                    yield return null;
                }
            }
            onInitGameAnimComplete?.Invoke();
        }
        private System.Collections.IEnumerator WaitPassGameNext()
        {
            if (passGameAnim == null || !passGameAnim.isCompleteNext)
            {
                yield return null;
            }
            else
            {
                while (!passGameAnim.IsNext)
                {
                    yield return null;
                }
            }
            onPassGameAnimComplete?.Invoke();
        }

        public LevelAnim[] LevelAnimList
        {
            get
            {
                return m_LevelAniList;
            }
        }
    }
}
