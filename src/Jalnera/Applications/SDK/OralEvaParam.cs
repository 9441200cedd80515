namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// Oral evaluation parameters; by default a sentence in normal text, scored with
    /// coefficient 1, without keeping the audio.
    /// </summary>
    public class OralEvaParam : IOralParam
    {
        public EvalMode evalMode { get; set; } = EvalMode.Sentence;
        public TextMode textMode { get; set; } = TextMode.Normal;
        public StorageMode storageMode { get; set; } = StorageMode.Disable;
        public float scoreCoeff { get; set; } = 1.0f;
        public string refText { get; set; } = string.Empty;
    }
}
