/*
 * Server result for a guest account that writes its three ids into a profile proxy before the
 * shared result handling runs.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 游客账号信息（v1/common/getGameGuest 的返回）
    /// </summary>
    [System.Serializable]
    public class GuestDataInfo : GameServerResult
    {
        public string user_id;
        public string child_id;
        public string client_user_id;

        /// <summary>
        /// 以游客账号填入个人信息代理（不存到本地，游客不算登录）
        /// </summary>
        public override void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue)
        {
            ProfileProxy profile = proxy as ProfileProxy;
            if (profile != null)
            {
                // Null ids are stored as empty strings; a proxy that is not a ProfileProxy is left
                // untouched but is still passed to the base.
                profile.UserId = user_id ?? string.Empty;
                profile.ChildID = child_id ?? string.Empty;
                profile.AccountId = client_user_id ?? string.Empty;
            }
            base.UpdateData(ref proxy, notifyNoticeName);
        }
    }
}
