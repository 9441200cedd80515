/*
 * Fills itself from server JSON by ref and reports whether that sync happened.
 */
namespace Jalnera.Game
{
    public interface ISyncFromServer
    {
        void FillDataFromServer(ref JSONObject source);

        bool IsSyncedFromServer { get; }
    }
}
