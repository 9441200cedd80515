/*
 * Tracks whether the login-success notice has arrived for an owner. The constructor subscribes,
 * the handler sets a flag, and IsDataReady reports that flag only while the owner is still set.
 * Dispose unsubscribes and clears both the owner and the flag, so IsDataReady is false from then
 * on.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 新手预课检查：服务器回复了是否领过预课（通知 2250）后，数据才算就绪
    /// </summary>
    public class PreCourseChecker : IDispose
    {
        private IPreCourseCheckable mOwner;
        private bool mIsDataReady;

        public PreCourseChecker(IPreCourseCheckable owner)
        {
            mOwner = owner;
            // The subscription starts only when the object is built, so a notice sent before then
            // is never seen and the flag stays false.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_AFTER_LOGIN_SUCCEED, OnPreCourseDataReceived);
        }

        /// <summary>
        /// 预课数据已从服务器取回，且检查者还在
        /// </summary>
        public bool IsDataReady()
        {
            return mIsDataReady && mOwner != null;
        }

        private void OnPreCourseDataReceived(ref INotice param)
        {
            mIsDataReady = true;
        }

        public void Dispose()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_AFTER_LOGIN_SUCCEED, OnPreCourseDataReceived);
            mOwner = null;
            mIsDataReady = false;
        }
    }
}
