/*
 * Settable int Score with a read-only RecordPath string.
 */
namespace Jalnera.Game
{
    public interface IScore
    {
        int Score { get; set; }
        string RecordPath { get; }
    }

}
