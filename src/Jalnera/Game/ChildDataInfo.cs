/*
 * Carries a child's profile both as request fields and as the server reply. On update it copies
 * the reply into ProfileProxy and saves it locally. If the child id differs from the one stored,
 * it first clears the previous child's local keys.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 孩子信息：请求时携带的字段，也是服务器返回的孩子资料
    /// </summary>
    [System.Serializable]
    public class ChildDataInfo : GameServerResult
    {
        public string user_id;
        public string child_id;
        public string client_user_id;
        public string client_child_id;
        public string en_nickname;
        /// <summary>
        /// 性别 "1" 男，其它为女
        /// </summary>
        public string gender;
        public string birthday;
        public string age;
        /// <summary>
        /// 头像地址
        /// </summary>
        public string head;
        /// <summary>
        /// 奖励（向日葵）数
        /// </summary>
        public string reward_count;
        /// <summary>
        /// 热门昵称列表
        /// </summary>
        public string[] name_list;
        /// <summary>
        /// 修改头像时上传的图片数据
        /// </summary>
        [System.NonSerialized]
        public byte[] headTexture;

        /// <summary>
        /// 把孩子资料写入个人信息代理并存到本地；孩子变了就先清掉上个孩子的本地键
        /// </summary>
        public override void UpdateData<T>(ref T proxy, int notifyNoticeName = int.MaxValue)
        {
            ProfileProxy profile = proxy as ProfileProxy;
            if (profile != null)
            {
                // The comparison must happen before ChildID is overwritten a few lines below.
                // Otherwise a change of child would never be detected.
                if (profile.ChildID != child_id)
                {
                    PlayerLocalDataKeys.ClearPlayerInfoKey();
                }
                profile.ClientChildID = client_child_id;
                profile.ChildID = child_id;
                // Age "0" is stored as "1".
                profile.AgeRange = age == "0" ? "1" : age;
                profile.BirthDay = birthday;
                profile.ChildGender = gender;
                profile.AccountId = client_user_id;
                profile.HeadUrl = head;
                profile.ChildNickName = en_nickname;
                // An empty reward count keeps the current sunflower number instead of blanking it.
                if (!string.IsNullOrEmpty(reward_count))
                {
                    profile.SunflowerNumber = reward_count;
                }
                // The profile is saved once, after all fields are set.
                profile.FlushToLocal();
            }
            // The base update always runs, even when the proxy is not a ProfileProxy.
            base.UpdateData(ref proxy, notifyNoticeName);
        }
    }
}
