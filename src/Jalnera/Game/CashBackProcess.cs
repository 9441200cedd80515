/*
 * Tracks the logged-in user's invitee record and reports course progress for it. GetInviteeInfo
 * registers this object with the profile proxy on its first call. If the user is logged in, it
 * then listens for the course-progress notice and requests invitee data, and the completion stores
 * that data or clears it. When the notice arrives, SendInviteeCourseProcess unhooks itself and
 * sends the next course count, so each GetInviteeInfo call arms at most one report.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class CashBackProcess : Singletons<CashBackProcess>, INetLoginStatuReceiver
    {
        #region Fields
        public bool LoginedStatuReceiver { get; set; }

        /// <summary>
        /// Makes sure this object is added as a login-status receiver only on the first
        /// GetInviteeInfo call.
        /// </summary>
        private bool mIsCheckedLoginStatu;

        private InviteeInfo inviteeInfo;
        #endregion

        #region Methods

        private void SendInviteeCourseProcess(ref INotice netNotice)
        {
            // This is a one-shot listener: it removes itself as soon as it fires, so another
            // report needs another GetInviteeInfo call.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_INVITEE_CUOURSE_PROESS, SendInviteeCourseProcess);
            CashBackProcessNotice cashBackProcess = new CashBackProcessNotice();
            // 执行课程数
            if (inviteeInfo != null && inviteeInfo.process < 2)
            {
                // Counts go 0 to 1 to 2 and then stop. At process 1 this sends 2 and stores 2, and
                // after that the else branch runs.
                cashBackProcess.SeedInviteeCourseProcess(inviteeInfo.process + 1);
                inviteeInfo.process++;
            }
            else
            {
                Debug.Log("Haven't invite custemor.");
            }
        }

        public void GetInviteeInfo()
        {
            // 检查是否登录
            if (!mIsCheckedLoginStatu)
            {
                mIsCheckedLoginStatu = true;
                ApplicationExtensions.GetDataProxy<ProfileProxy>().AddLoginStatuReceiver(this);
            }

            if (LoginedStatuReceiver)
            {
                NoticeManagerExtensions.AddNotice(Consts.NOTICE_INVITEE_CUOURSE_PROESS, SendInviteeCourseProcess);
                CashBackProcessNotice cashBackProcess = new CashBackProcessNotice();
                cashBackProcess.GetInviteeInfo(GetInviteeInfoCompletion);
            }
        }

        private void GetInviteeInfoCompletion(JSONObject obj)
        {
            // An empty JSON array means there is no invitee record. In both branches the old
            // record is cleared before anything new is parsed.
            if (obj.IsArray && obj.Count == 0)
            {
                ResestInviteeInfo();
                Debug.Log("obj is null or he not is VIP user");
                return;
            }
            ResestInviteeInfo();
            inviteeInfo = JsonUtility.FromJson<InviteeInfo>(obj.ToString());
        }

        /// <summary> 重置被邀请人信息 </summary>
        public void ResestInviteeInfo()
        {
            inviteeInfo = null;
        }
        #endregion
    }
}
