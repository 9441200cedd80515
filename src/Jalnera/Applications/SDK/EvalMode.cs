namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// 评测模式 (the game sends 0 for a word, 1 for a sentence)
    /// </summary>
    public enum EvalMode
    {
        Word = 0,
        Sentence = 1,
    }
}
