using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// Profile network notice for child info, login and WeChat.
    /// </summary>
    public interface IProfileNetNotice : IChildDataNotice, ICellphoneInfoValue
    {
        /// <summary>
        /// 因为初始化时发起后台数据获取请求会导致多次自动登陆，为了有效的限制获取数据为一次。
        /// 组合此方法进行方法的调用。
        /// </summary>
        /// <param name="sub"></param>
        /// <param name="accountID"></param>
        void GetChildinfoRequest(int sub, string accountID);

        /// <summary>
        /// Requests the reward count for a child.
        /// </summary>
        void GetChildRewardCount(int sub, string childId);

        /// <summary>
        /// ModifyChildinfoRequest
        /// </summary>
        /// <param name="sub"></param>
        /// <param name="childID"></param>
        /// <param name="nickName"></param>
        /// <param name="gender"></param>
        /// <param name="birthDay"></param>
        /// <param name="head"></param>
        void ModifyChildinfoRequest(int sub, string childID, string nickName, string gender, string birthDay, byte[] head = null);

        /// <summary>
        /// 一个新的子接受初始化的时候，孩子的数据
        /// </summary>
        void ResetChildDataInfo();

        /// <summary>
        /// 获取微信呢称和头像
        /// </summary>
        /// <param name="sub"></param>
        /// <param name="code"></param>
        void GetWechatInfo(int sub, string code);
        
        #region 属性
        /// <summary>
        /// 获取孩子数据成功后，是否自动登陆
        /// </summary>
        /// <value>The will login after get info.</value>
        bool WillLoginAfterGetInfo { get; set; }

        /// <summary>
        /// Login password.
        /// </summary>
        string Password { get; set; }

        /// <summary>
        /// Certificate value for login.
        /// </summary>
        string Cert { get; set; }

        /// <summary>
        /// Kind of verification code; read-only.
        /// </summary>
        string CodeType { get; }

        /// <summary>
        /// WeChat auth code used by GetWechatInfo.
        /// </summary>
        string WeChatCode { get; set; }
        #endregion
    }
}
