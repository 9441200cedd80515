namespace Jalnera
{
    /// <summary>
    /// 配置文本的语言
    /// </summary>
    public enum LanguageType
    {
        Chinese,
    }
}
