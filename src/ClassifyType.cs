/// <summary>
/// Word-card category. The values are the 1-based category ids of the word-card table (table 24,
/// in key order); GameWordCardResReader casts the loaded id to this type, so ids without a named
/// member are kept as they are.
/// </summary>
public enum ClassifyType
{
    None = 0,
}
