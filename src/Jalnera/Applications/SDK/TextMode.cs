namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// 文本模式: the reference text as plain words
    /// </summary>
    public enum TextMode
    {
        Normal = 0,
    }
}
