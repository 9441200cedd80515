/*
 * Holds the user fields of a login or authorization reply. The non-empty ones are copied into a
 * ProfileProxy and saved locally, then control passes to the base update for notification.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 登录/微信授权返回的用户信息
    /// </summary>
    [System.Serializable]
    public class UserDataInfo : GameServerResult
    {
        public string user_id;
        public string account_id;
        public string client_user_id;
        public string cellphone;
        /// <summary>
        /// 登录时账号当前孩子的生日、性别
        /// </summary>
        public string birthday;
        public string gender;
        /// <summary>
        /// 微信头像地址
        /// </summary>
        public string head;
        /// <summary>
        /// 微信授权码
        /// </summary>
        public string code;
        /// <summary>
        /// 未被其它解析器处理时保存的原始 JSON
        /// </summary>
        [System.NonSerialized]
        public string jsonReslut;

        /// <summary>
        /// 写入个人信息代理的账户字段并存到本地
        /// </summary>
        public override void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue)
        {
            // A proxy that isn't a ProfileProxy skips the copy and only gets the base update.
            ProfileProxy profile = proxy as ProfileProxy;
            if (profile != null)
            {
                // An empty or null field never overwrites what the profile already holds.
                if (!string.IsNullOrEmpty(user_id)) profile.UserId = user_id;
                // The names cross here: account_id goes to ClientAccountID, and client_user_id
                // goes to AccountId.
                if (!string.IsNullOrEmpty(account_id)) profile.ClientAccountID = account_id;
                if (!string.IsNullOrEmpty(client_user_id)) profile.AccountId = client_user_id;
                if (!string.IsNullOrEmpty(cellphone)) profile.CellPhone = cellphone;
                if (!string.IsNullOrEmpty(birthday)) profile.BirthDay = birthday;
                if (!string.IsNullOrEmpty(gender)) profile.ChildGender = gender;
                // Saving once after all the assignments writes them together; head, code and
                // jsonReslut are never copied.
                profile.FlushToLocal();
            }
            base.UpdateData(ref proxy, notifyNoticeName);
        }
    }
}
