namespace Jalnera.Game
{
    public interface IQuestionParam
    {
        /// <summary>
        /// <para>[0] 是key</para>
        /// <para>[1] 是如果有中文对应文本(避免问答中文搜索不到)</para>
        /// <para>[2] 是此 key 对应滚动的偏移</para>
        /// </summary>
        string ItemKey { get; }

        /// <summary>
        /// <para>[0] 是key</para>
        /// <para>[1] 是如果有中文对应文本(避免问答中文搜索不到)</para>
        /// <para>[2] 是此 key 对应滚动的偏移</para>
        /// </summary>
        string ItemContent { get; }

        /// <summary>
        /// <para>[0] 是key</para>
        /// <para>[1] 是如果有中文对应文本(避免问答中文搜索不到)</para>
        /// <para>[2] 是此 key 对应滚动的偏移</para>
        /// </summary>
        float ScrollPos { get; }
    }
}
