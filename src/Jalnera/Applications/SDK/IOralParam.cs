namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// What to evaluate: the reference text, how to read it and how strictly to score.
    /// </summary>
    public interface IOralParam
    {
        EvalMode evalMode { get; set; }
        TextMode textMode { get; set; }
        StorageMode storageMode { get; set; }
        float scoreCoeff { get; set; }
        string refText { get; set; }
    }
}
