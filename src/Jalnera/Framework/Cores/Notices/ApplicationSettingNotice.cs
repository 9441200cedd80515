/*
 * Pooled notice with the new volume settings. Reinit sets all three values together, and Revert
 * calls the base Revert first, then resets them to None and 0.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Cores.Notices
{
    /// <summary>
    /// 音量设置改变的通知，发给设置代理的观察者（如SoundCommand）。
    /// </summary>
    public class ApplicationSettingNotice : Notice, IApplicationSettingNotice
    {
        public void Reinit(AudioSourceType soundType, float musicVol, float soundVol)
        {
            SoundType = soundType;
            MusicVol = musicVol;
            SoundVol = soundVol;
        }

        public override void Revert()
        {
            base.Revert();
            SoundType = AudioSourceType.None;
            MusicVol = 0f;
            SoundVol = 0f;
        }

        /// <summary>
        /// The setters are private, so only Reinit and Revert change these values.
        /// </summary>
        public AudioSourceType SoundType { get; private set; }

        public float MusicVol { get; private set; }

        public float SoundVol { get; private set; }
    }
}
