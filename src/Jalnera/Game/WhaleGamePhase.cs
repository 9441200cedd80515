/*
 * Handles clicks in the whale round, using card data and hints from the WhaleInitPhase fetched at
 * phase start. OnClickDown sorts a press into a pickable answer, any other object, or the object
 * named hint, and sends the first two to OnPick with correct and pass flags. A correct pick closes
 * input and shrinks the card; Close then hides the card and reopens input unless Pass has run. A
 * wrong pick counts toward a hint on every third error. Pass waits, shrinks all cards, and after
 * the last one hides the container and calls Next.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 鲸鱼游戏-点击选择阶段（继承PickShapeClickPhase，核心设计）
    /// 职责：处理鲸鱼游戏的点击交互逻辑，区分正确/错误答案，控制卡片动画、提示、音效
    /// 核心逻辑：
    /// 1. 点击正确卡片→移除卡片、减少剩余答案数；所有答案选完→游戏通过
    /// 2. 点击错误卡片→触发错误提示，错误3次→显示游戏提示
    /// 3. 非卡片（如hint按钮）→触发提示动画
    /// </summary>
    public class WhaleGamePhase : PickShapeClickPhase
    {
        #region 核心字段
        // 鲸鱼初始化阶段实例（管理卡片生成、提示、统计）
        private WhaleInitPhase crabInitPhase;
        // 当前错误计数（累计错误3次触发游戏提示）
        private int errorCount = 0;
        // 游戏通过标记（防止重复触发通过逻辑）
        private bool isPass = false;
        // 卡片销毁标记（防止重复销毁）
        private bool isDestroy = false;
        #endregion

        /// <summary>
        /// 阶段开始回调（核心入口）
        /// 功能：初始化游戏状态、清除抬起点击回调、获取初始化阶段实例
        /// </summary>
        /// <param name="param">游戏阶段参数（传递给基类）</param>
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            // Drops any handler left on the release event, so only presses are handled here.
            mouseInputer.onClickObjUp = null;
            isPass = false; // 重置游戏通过标记
            errorCount = 0; // 重置错误计数
            isDestroy = false; // 重置销毁标记
            // Every later method calls into this instance.
            crabInitPhase = Foundation.GetGamePhase<WhaleInitPhase>(); // 获取初始化阶段实例
            isCloseCollider = false; // 不关闭Collider
        }

        /// <summary>
        /// 点击按下回调（核心交互逻辑）
        /// 功能：判断点击目标类型，分发处理逻辑
        /// </summary>
        /// <param name="arg0">输入数据（包含点击目标transform）</param>
        protected override void OnClickDown(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
            Transform pickTf = arg0.target; // 获取点击的transform
            if (pickTf == null) return;

            // Close hides whatever this field holds when a card's shrink tween ends.
            m_CurPickObj = pickTf.gameObject; // 记录当前点击的对象

            // 分支1：点击的是正确答案卡片（鲸鱼卡片）
            if (m_Answers.Contains(m_CurPickObj))
            {
                CrabCard cb = m_CurPickObj.GetComponent<CrabCard>(); // 获取卡片组件
                if (cb != null)
                {
                    // 子分支1-1：卡片可被拾取（未被拾取过、属于当前答案层级）
                    if (crabInitPhase.JudgeCardIsCanPick(cb))
                    {
                        crabInitPhase.PickCrab(); // 触发卡片统计（记录正确答案）
                        // The card is removed before the count is checked, so the pick that
                        // empties the list is reported as passing. For example, with two answers
                        // left, the second correct pick sends pass = true.
                        m_Answers.Remove(m_CurPickObj); // 从答案列表移除当前卡片
                        // 所有答案选完→触发游戏通过逻辑
                        if (m_Answers.Count == 0)
                        {
                            OnPick(pickTf, true, true); // 正确点击+游戏通过
                        }
                        else
                        {
                            OnPick(pickTf, true, false); // 正确点击+游戏未通过
                        }
                    }
                    // 子分支1-2：卡片不可拾取（已被拾取、不属于当前层级）
                    else
                    {
                        OnPick(pickTf, false, false); // 错误点击+游戏未通过
                    }
                }
            }
            // 分支2：点击的是错误卡片（非提示按钮）
            else if (arg0.target.name != "hint")
            {
                // OnPick only reacts to objects that have a CrabCard with isPick set. Clicks on
                // the background or on locked cards are neither counted nor voiced.
                OnPick(pickTf, false, false); // 错误点击+游戏未通过
            }

            // 分支3：点击的是提示按钮（hint）→播放提示动画
            if (arg0.target.name == "hint")
            {
                crabInitPhase.PlayHint(false); // 触发提示动画（单卡片提示）
            }
        }

        /// <summary>
        /// 点击处理核心逻辑（重写基类方法）
        /// 功能：处理正确/错误点击的分支逻辑（音效、动画、游戏通过）
        /// </summary>
        /// <param name="tf">点击的目标transform</param>
        /// <param name="isCorrect">是否点击正确</param>
        /// <param name="isPass">是否触发游戏通过</param>
        protected override void OnPick(Transform tf, bool isCorrect, bool isPass)
        {
            // The base logic runs before the null and card checks below. Inside this method, the
            // isPass parameter hides the field of the same name.
            base.OnPick(tf, isCorrect, isPass);
            if (tf == null) return;

            CrabCard card = tf.GetComponent<CrabCard>(); // 获取卡片组件
            if (card == null || !card.isPick) return; // 只处理可拾取的卡片

            // 分支1：点击正确→卡片消失动画+音效+关闭输入
            if (isCorrect)
            {
                Foundation.PlayGameAudio(card.wordAudio.name); // 播放对应词语音效
                Foundation.PlayGameAudio("game_whale_click"); // 播放鲸鱼交互音效
                // Input stays closed for the 0.3 s shrink, and Close reopens it unless the round
                // has passed.
                mouseInputer.CloseInput(); // 关闭输入（防止重复点击）
                tf.DOScale(Vector3.zero, 0.3f).OnComplete(Close); // 缩放动画后执行Close回调
            }
            // 分支2：点击错误→触发错误提示
            else
            {
                errorCount++; // 错误计数+1
                // 播放对应词语音效→完成后执行ErrorHint回调
                Foundation.PlayGameAudio(card.wordAudio.name, 0f, false, ErrorHint, 1f, false);
                Foundation.PlayGameAudio("new_game_whale_wrong"); // 播放错误提示音效
            }
        }

        /// <summary>
        /// 错误提示逻辑
        /// 功能：累计错误3次→播放单卡片提示动画，重置错误计数
        /// </summary>
        private void ErrorHint()
        {
            // Example: the third wrong click raises the count to 3, so when its word audio ends
            // the hint plays and the count returns to 0.
            if (errorCount >= 3)
            {
                crabInitPhase.PlayHint(false); // 触发提示动画（单卡片提示）
                errorCount = 0; // 重置错误计数
            }
        }

        /// <summary>
        /// 卡片关闭回调
        /// 功能：隐藏当前点击的卡片，重新开启输入（游戏未通过时）
        /// </summary>
        private void Close()
        {
            if (m_CurPickObj != null)
            {
                m_CurPickObj.SetActive(false); // 隐藏卡片
            }
            // This reads the field, which only Pass sets to true.
            if (!isPass)
            {
                mouseInputer.OpenInput(); // 重新开启输入（允许继续点击）
            }
        }

        /// <summary>
        /// 游戏通过回调（重写基类）
        /// 功能：关闭输入→启动协程等待效果完成
        /// </summary>
        protected override void Pass()
        {
            // The flag is set before any card vanishes, so a Close still pending keeps input shut.
            isPass = true; // 标记游戏通过
            mouseInputer.CloseInput(); // 关闭输入（防止重复点击）
            StartCoroutine(WaitEffectComplete()); // 启动协程：等待效果完成
        }

        /// <summary>
        /// 等待效果完成协程（核心清理逻辑）
        /// 功能：1秒后执行所有卡片缩放动画→最后一张卡片动画完成后销毁
        /// </summary>
        /// <returns>协程枚举器</returns>
        IEnumerator WaitEffectComplete()
        {
            yield return new WaitForSeconds(1); // 等待1秒
            Debug.Log("全部消失"); // 调试日志：标记卡片集体消失

            // At least one card is needed, because only the last card's tween calls
            // DestroyFrogcard. All the tweens start in the same frame with the same 0.3 s
            // duration.
            int count = crabInitPhase.CrabCards.Count; // 获取场景中卡片总数
            for (int i = 0; i < count; i++)
            {
                var tweener = crabInitPhase.CrabCards[i].transform.DOScale(Vector3.zero, 0.3f); // 执行缩放动画
                // 最后一张卡片动画完成→执行销毁逻辑
                if (i == count - 1)
                {
                    tweener.OnComplete(DestroyFrogcard);
                }
            }
        }

        /// <summary>
        /// 卡片销毁逻辑
        /// 功能：隐藏卡片容器→重置卡片状态→进入下一阶段
        /// </summary>
        private void DestroyFrogcard()
        {
            // This guard makes the teardown and the call to Next run once per phase start.
            if (!isDestroy)
            {
                // 隐藏卡片容器（父物体）
                crabInitPhase.CrabCards[0].transform.parent.gameObject.SetActive(false);
                // 重置所有卡片到初始状态
                for (int i = 0; i < crabInitPhase.CrabCards.Count; i++)
                {
                    crabInitPhase.CrabCards[i].SetTF();
                }
                Next(readyParam, null); // 进入游戏下一阶段
                isDestroy = true; // 标记已销毁，防止重复执行
            }
        }
    }
    
}
