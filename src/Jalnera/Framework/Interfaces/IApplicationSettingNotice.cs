/*
 * Read-only view for receivers. ApplicationSettingNotice sets these values through Reinit.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 应用设置改变的通知：SoundType说明改变的是背景音乐还是音效的音量（0到1）。
    /// </summary>
    public interface IApplicationSettingNotice : INotice
    {
        AudioSourceType SoundType { get; }

        float MusicVol { get; }

        float SoundVol { get; }
    }
}
