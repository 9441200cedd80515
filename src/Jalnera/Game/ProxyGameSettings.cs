/*
 * Holds the music and sound volumes and broadcasts every change. Each setter stores its value and
 * then sends one pooled notice that names the changed source and carries both current volumes, so
 * observers always get the full state.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Cores.Observer.Datas;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    /// <summary>
    /// 代理：游戏设置（背景音乐与音效的音量，0 到 1）。音量改变时以 ApplicationSettingNotice
    /// 告知观察者（如声音命令）。
    /// </summary>
    public class ProxyGameSettings : Proxy
    {
        private float mMusicVolume;
        private float mSoundVolume;

        public ProxyGameSettings() : base(Consts.PROXY_GAME_SETTINGS)
        {
        }

        /// <summary>
        /// 背景音乐音量
        /// </summary>
        public float MusicVolume
        {
            get { return mMusicVolume; }
            set
            {
                // There is no range check and no equality check, so any value is stored and even
                // an unchanged value sends a notice.
                mMusicVolume = value;
                NotifySetting(AudioSourceType.Music);
            }
        }

        /// <summary>
        /// 音效音量
        /// </summary>
        public float SoundVolume
        {
            get { return mSoundVolume; }
            set
            {
                mSoundVolume = value;
                NotifySetting(AudioSourceType.Sound);
            }
        }

        private void NotifySetting(AudioSourceType type)
        {
            // The notice is taken from the pool, sent to the observers, and returned to the pool
            // right after Notify. Observers must not keep it.
            ApplicationSettingNotice notice = Pooling<ApplicationSettingNotice>.From();
            notice.Reinit(type, mMusicVolume, mSoundVolume);
            Notify(notice);
            Pooling<ApplicationSettingNotice>.To(notice);
        }
    }
}
