/*
 * None has the value 0. ApplicationSettingNotice.Revert uses it to reset SoundType.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 声音的种类：背景音乐或音效。
    /// </summary>
    public enum AudioSourceType
    {
        None,
        Music,
        Sound
    }
}
