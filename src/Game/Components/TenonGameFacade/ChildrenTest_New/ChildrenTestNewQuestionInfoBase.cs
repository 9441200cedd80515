/*
 * Base for the assessment's question pages, holding the shared phase references and a coroutine
 * helper for delayed actions.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ChildrenTest_New
{
    /// <summary>
    /// 题目页的公共部分：所属的游戏阶段、资源阶段和延时执行
    /// </summary>
    public class ChildrenTestNewQuestionInfoBase : MonoBehaviour
    {
        public ChildrenTestGamePhaseNew gamePhase;

        public ChildrenTestResPhaseNew ResPhase;

        /// <summary>
        /// 等待 time 秒后执行 func
        /// </summary>
        protected IEnumerator DoSthWaitSomeTime(float time, Action func)
        {
            // Must be run with StartCoroutine. WaitForSeconds uses scaled time, and func runs once
            // after the wait.
            yield return new WaitForSeconds(time);
            func();
        }
    }
}
