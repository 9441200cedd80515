/*
 * Question entry initialised from an IQuestionParam, placed by parent and position, and reporting
 * clicks with a key and a float.
 */
using System;
using UnityEngine;

namespace Jalnera.Game
{
    public interface IQuestionItem
    {
        void Init(IQuestionParam questionParam);

        float ItemScrollPos { get; }

        float ItemHeight { get; }

        string ItemKey { get; }

        Transform Parent { set; }
        Vector2 Position { get; set; }

        Action<string, float> OnClick { set; }
    }
}
