/*
 * Holds the outcome of a network task: its id, a success flag and a GameServerResult that is read
 * back by type. Purge resets the id to int.MaxValue and the flag to false, and drops the result.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Interfaces;

    /// <summary>
    /// Net result notice.第一个网络请求回调的统一出口和回收点
    /// </summary>
    public class NetResultNotice : Notice, INetResultNotice
    {

        private GameServerResult mNetResult;

        protected override void Purge()
        {
            base.Purge();
            NetTaskID = int.MaxValue;
            IsNetSuccess = false;
            mNetResult = null;
        }

        public void ResetNetTaskID(int value)
        {
            NetTaskID = value;
        }

        public void NetSuccess()
        {
            IsNetSuccess = true;
        }

        public void NetFailed()
        {
            IsNetSuccess = false;
        }

        /// <summary>
        /// Stores the value as its base type; the type parameter only limits what can be passed in.
        /// </summary>
        public void SetNetResult<T>(T value)where T:GameServerResult
        {
            mNetResult = value;
        }

        public int NetTaskID { get; private set; }

        public bool IsNetSuccess { get; private set; }

        /// <summary>
        /// Returns null when nothing is stored, and also when the stored result is not a T, because
        /// as yields null on a type mismatch.
        /// </summary>
        public T GetNetResult<T>() where T:GameServerResult
        {
            if (mNetResult == null)
            {
                return default(T);
            }
            else
            {
                return mNetResult as T;
            }
        }
    }
}
