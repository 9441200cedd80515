/*
 * Pooled command parameter for one sound request. It says whether the sound is background music,
 * how to loop and fade, at what volume, which named sound or clip list to use, and what to call
 * back afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Cores.Notices
{
    /// <summary>
    /// 播放或停止声音的通知。
    /// </summary>
    public interface ISoundNotice : ICommandParam, IPoolItem
    {
        bool IsBGM { get; set; }

        bool IsLoop { get; set; }

        bool IsLeapFade { get; set; }

        float Volume { get; set; }

        float Interval { get; set; }

        float FadeTime { get; set; }

        string SoundName { get; set; }

        Action Callback { get; set; }

        List<AudioClip> AudioClips { get; set; }
    }
}
