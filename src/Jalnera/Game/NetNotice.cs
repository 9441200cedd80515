/*
 * Carries account, message-code and child-data parameters to the network controller. GetMsgCode
 * and GetChildHotNameList fill their fields, send at once with COMMAND_NET_COMMON or
 * COMMAND_NET_CHILD, and put the instance back in the pool. The other Get and Modify methods only
 * set the sub-command and a new ChildDataInfo, so the caller sends the notice. Purge empties the
 * strings, drops ChildInfo and sets WillLoginAfterGetInfo to false.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;

    public class NetNotice : Notice, IProfileNetNotice, IChildDataNotice, IMessageCodeNotice
    {
        public bool WillLoginAfterGetInfo { set; get; } = true;

        public void GetMsgCode(string phoneNumber, MSGType type)
        {
            SetSubCommand(0);
            // The enum member's name, not its number, is what goes into CodeType.
            CodeType = type.ToString();
            CellPhone = phoneNumber;
            NoticeMgr.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_COMMON, this);
            // The instance is back in the pool when this returns, so the caller must not keep
            // using it.
            Pooling<NetNotice>.To(this);
        }
        public void GetChildHotNameList(string gender)
        {
            SetSubCommand(7);
            // Replaces any earlier ChildInfo, so only gender is set for this request.
            ChildInfo = new ChildDataInfo() { gender = gender };
            NoticeMgr.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_CHILD, this);
            Pooling<NetNotice>.To(this);
        }

        /// <summary>
        /// Only client_user_id is filled; all other ChildDataInfo fields keep their defaults.
        /// </summary>
        public void GetChildinfoRequest(int sub, string accountID)
        {
            SetSubCommand(sub);
            ChildInfo = new ChildDataInfo()
            {
                client_user_id = accountID,
            };
        }

        public void GetChildRewardCount(int sub,string childId)
        {
            SetSubCommand(sub);
            ChildInfo = new ChildDataInfo()
            {
                client_child_id = childId
            };
        }

        /// <summary>
        /// Unlike GetChildRewardCount, this one sets user_id instead of client_child_id.
        /// </summary>
        public void GetEnglishChildRewardCount(int sub,string userId)
        {
            SetSubCommand(sub);
            ChildInfo = new ChildDataInfo()
            {
                user_id = userId
            };
        }

        /// <summary>
        /// head defaults to null, so headTexture stays null when no picture is given.
        /// </summary>
        public void ModifyChildinfoRequest(int sub, string childID, string nickName, string gender, string birthDay, byte[] head = null)
        {
            SetSubCommand(sub);
            ChildInfo = new ChildDataInfo()
            {
                client_child_id = childID,
                en_nickname = nickName,
                gender = gender,
                birthday = birthDay,
                headTexture = head
            };
        }

        protected override void Purge()
        {
            base.Purge();
            WillLoginAfterGetInfo = false;
            CellPhone = string.Empty;
            MessageCode = string.Empty;
            CodeType = string.Empty;
            Password = string.Empty;
            ChildInfo = null;
            AccountID = string.Empty;
        }

        /// <summary>
        /// Gives an empty ChildDataInfo to fill field by field, for example after Purge has left
        /// ChildInfo null.
        /// </summary>
        public void ResetChildDataInfo()
        {
            ChildInfo = new ChildDataInfo();
        }

        /// <summary>
        /// Stores the code and sub-command only. Unlike GetMsgCode, it neither sends nor pools.
        /// </summary>
        public void GetWechatInfo(int sub,string code)
        {
            SetSubCommand(sub);
            WeChatCode = code;
        }

        /// <summary>
        /// Every instance reports COMMAND_NET_COMMON as its name, even when GetChildHotNameList
        /// sends it with COMMAND_NET_CHILD.
        /// </summary>
        public override int Name
        {
            get
            {
                return Consts.COMMAND_NET_COMMON;
            }
        }

        /// <summary>
        /// Written only by GetMsgCode and Purge.
        /// </summary>
        public string CodeType { get; private set; } = string.Empty;

        public string MessageCode { get; set; }
        public string CellPhone { get; set; }
        public string Password { get; set; }
        public string Cert { get; set; }
        public string WeChatCode { get; set; }

        public string AccountID { get; private set; } = string.Empty;

        public string ChildID { get; private set; } = string.Empty;

        public ChildDataInfo ChildInfo { get; set; }

        public MSGType ViewMSGType { set; get; }
    }
}
