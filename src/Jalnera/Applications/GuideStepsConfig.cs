/*
 * Asset holding a guide's shared lists: the step target names, plus two parallel lists that pair
 * guide states with asset bundle names. Steps call AddStepTarget at runtime, and each name is
 * stored once. In the pair lists the state acts as the key, deciding whether an add or remove
 * happens at all.
 */
using System.Collections.Generic;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Applications
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Jalnera/Assets/GuideStepsConfig")]
    public class GuideStepsConfig : ScriptableObject
    {
        /// <summary>
        /// Editor中使用自身保存(类似配置文件名称和条目), 
        /// 添加断线重连保存步骤目标后转换为IOC事件组的监听事件名称, 
        /// 一个引导动作过程中发送事件, 并传递给IOC事件组,由全局管理器记录名称以用于断线重连时重做指引
        /// </summary>
        public List<string> stepTargetNames = new List<string>();

        /// <summary>
        /// 指引当前步骤,需要检查指引ID对应的资源fsm:abName在本地是否存在来判定资源就绪.
        /// 当同一个指引目标选择文件有多种指引情况时,就不能平滑的选择资源了,比如三种选择情况选择的文件,以及指引文件:
        /// A = [A0,A1],B = [B0,B1],C = [C0,C1],GuideSetpMark=[0=>A,1=>B,2=>C]
        /// 当A = [A0,B1,]时,检查指引文件列表中包含有B,C但是资源却没有包含B1,C1
        /// 当只有一个指引时缓存资源文件abName
        /// 指引步骤应该只提供指引目标,不应该处理数据,如果两步推翻了上述ABName设计
        /// </summary>
        public List<string> abNamesCache = new List<string>();
        /// <summary>
        /// Parallel to abNamesCache: the entries at index i in the two lists belong together.
        /// </summary>
        public List<int> stateForABNamesCache = new List<int>();

        public void AddGuideAssetABName(int guideState, string abName)
        {
            // A state that is already present is ignored even when given a different abName, so
            // the first name recorded for a state is the one kept.
            if (!stateForABNamesCache.Contains(guideState))
            {
                stateForABNamesCache.Add(guideState);
                abNamesCache.Add(abName);
            }
        }

        public void RemoveGuideAssetABName(int guideState, string abName)
        {
            // Removal is gated on the state; the name is then removed by value, which takes its
            // first match in abNamesCache.
            if (stateForABNamesCache.Contains(guideState))
            {
                stateForABNamesCache.Remove(guideState);
                abNamesCache.Remove(abName);
            }
        }

        public void AddStepTarget(string name, bool isLog = true)
        {
            int idx = stepTargetNames.IndexOf(name);
            if (idx == -1)
            {
                stepTargetNames.Add(name);
                return;
            }
            // A duplicate name is never added again. The error is logged only in the editor
            // outside play mode, so re-registering the same step at runtime stays silent.
            if (isLog && !Application.isPlaying)
            {
                DebugUtils.LogInColor("error: Guide step target is exists.");
            }
        }

        public void RemoveStepTarget(string name)
        {
            int idx = stepTargetNames.IndexOf(name);
            if (idx >= 0)
            {
                stepTargetNames.RemoveAt(idx);
            }
        }
    }

    [System.Serializable]
    public class GuideStep
    {
    }
}
