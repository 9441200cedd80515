/*
 * Pooled notice for a network result: it is marked success or failure, tagged with a resettable
 * net task id, and stores a GameServerResult that is read back by type.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface INetResultNotice : INotice, IPoolItem
    {
        void NetSuccess();

        void NetFailed();

        void SetNetResult<T>(T value) where T : GameServerResult;

        T GetNetResult<T>() where T : GameServerResult;

        void ResetNetTaskID(int value);

        int NetTaskID { get; }

        bool IsNetSuccess { get; }
    }
}
