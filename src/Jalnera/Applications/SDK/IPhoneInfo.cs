namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// One phoneme of an evaluated word.
    /// </summary>
    public interface IPhoneInfo
    {
        string Phone { get; }
        float PronAccuracy { get; }
    }
}
