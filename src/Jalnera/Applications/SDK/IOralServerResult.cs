namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// One scoring response of the oral evaluation: the scores of the whole text and of each word.
    /// </summary>
    public interface IOralServerResult
    {
        string AudioUrl { get; }
        float PronAccuracy { get; }
        float PronCompletion { get; }
        float PronFluency { get; }
        float SuggestedScore { get; }
        IWord[] Words { get; }
    }
}
