/*
 * Block for one subject built from an ISubjectParam. It hands out question items by key, is placed
 * by parent and position, reports its height, and passes clicks on as keys with a position.
 */
using System;
using UnityEngine;

namespace Jalnera.Game
{
    public interface ISubjectBlock
    {
        void InitBlock(ISubjectParam blockParam);

        IQuestionItem GetItem(string key);

        /// <summary>
        /// 父节点
        /// </summary>
        Transform Parent { set; }

        Vector2 Position { set; }
        
        float Height { get; }

        /// <summary>
        /// string[]是词汇的key，float是词汇所在位置
        /// </summary>
        Action<string[], float> ClickInfoCallback { set; }
    }
}
