namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The scores of one word of an oral evaluation, with its phonemes (times in ms).
    /// </summary>
    public interface IWord
    {
        int BeginTime { get; }
        int EndTime { get; }
        int MatchTag { get; }
        float PronAccuracy { get; }
        float PronFluency { get; }
        IPhoneInfo[] PhoneInfos { get; }
        string Content { get; }
    }
}
