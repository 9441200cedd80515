namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// 音频存储模式: whether the recording is kept (and AudioUrl given)
    /// </summary>
    public enum StorageMode
    {
        Disable = 0,
        Enable = 1,
    }
}
