/*
 * Notice that describes one sound request: its name, looping and BGM flags, volume, timing,
 * callback and optional clip list. PlayAudio fills the common fields and dispatches the notice
 * itself to the core sound command through NoticeMgr.SendCommand. The Reinit overloads set only
 * the name or only the clip list. Purge restores the defaults used for reuse.
 */
using System;
using System.Collections.Generic;

namespace Jalnera.Framework.Cores.Notices
{
    using UnityEngine;
    
    /// <summary>
    ///  声音通知
    /// </summary>
    public class SoundNotice : Notice, ISoundNotice
    {
        //是否背景音效,类型为真的时候会强制循环
        public bool IsBGM { get; set; }

        //声音是否循环
        public bool IsLoop { get; set; }

        //是否在渐变时在中途切换声音.
        public bool IsLeapFade { get; set; }

        //音量大小
        public float Volume { get; set; }

        //间隔时间
        public float Interval { get; set; }

        // 声音系统特有的属性
        // 声音长度.
        public float SoundLength { get; set; }

        // 渐变时间
        public float FadeTime { get; set; }

        // 资源地址.
        public string ResourcePath { get; set; }

        // 声音名字――不能为空值, 否则播放不出来.
        public string SoundName { get; set; }

        // 回调,当声音播放完毕后触发.
        public Action Callback { get; set; }

        // 音频列表
        public List<AudioClip> AudioClips { get; set; }

        /// <summary>
        /// 重新初始化通知类型的内容
        /// </summary>
        /// <param name="value">声音名字</param>
        public void Reinit(string value)
        {
            SoundName = value;
        }

        /// <summary>
        /// 重新初始化通知类型的内容
        /// </summary>
        /// <param name="list">音频列表</param>
        public void Reinit(List<AudioClip> list)
        {
            AudioClips = list;
        }

        /// <summary>
        /// 从核心组件中播放音效
        /// </summary>
        /// <param name="soundNameValue"></param>
        /// <param name="isBGMValue"></param>
        /// <param name="_callback"></param>
        /// <param name="_volume"></param>
        /// <param name="_intrerval"></param>
        /// <param name="_isLoop"></param>
        public void PlayAudio(string soundNameValue, bool isBGMValue = false, Action _callback = null, float _volume = 1f, float _intrerval = 0, bool _isLoop = false)
        {
            IsBGM = isBGMValue;
            // BGM forces looping, so PlayAudio("x", true, _isLoop: false) still leaves IsLoop
            // true.
            if (IsBGM)
            {
                IsLoop = true;
            }
            else
            {
                IsLoop = _isLoop;
            }
            Interval = _intrerval;

            Callback = _callback;
            Volume = _volume;
            SoundName = soundNameValue;
            
            SetSubCommand(2);
            // FadeTime, SoundLength, IsLeapFade, ResourcePath and AudioClips are not touched here,
            // so they keep whatever Purge or an earlier Reinit left.
            NoticeMgr.SendCommand(CoreConsts.CONTROLLER_CORE, CoreConsts.COMMAND_SOUND, this);
        }

        protected override void Purge()
        {
            base.Purge();
            Interval = 0;
            FadeTime = 0;
            // The reset volume is 0.5, while PlayAudio's default argument is 1; SoundLength resets
            // to -1 rather than 0.
            Volume = 0.5f;
            SoundLength = -1;
            
            // SoundName is reset to empty, so a reused notice needs PlayAudio or Reinit(string)
            // before it can play.
            SoundName = string.Empty;
            IsBGM = false;
            IsLoop = false;
            IsLeapFade = false;
            
            Callback = null;
            AudioClips = null;
        }
    }
}
