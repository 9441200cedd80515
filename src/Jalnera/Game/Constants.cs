namespace Jalnera.Game
{
    /// <summary>
    /// IOC 登记用的别名
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// UI 容器的调用所用的通知别名
        /// </summary>
        public static class CommandIOCNames
        {
            public const string UICameraOrthographicChanged = "GetBoolNotice";
            public const string UpdateUIAgents = "Notice";
        }

        /// <summary>
        /// 通知别名
        /// </summary>
        public static class NoticeKeys
        {
            public const string UIPromptGetTokentActive = "Notice";
        }
    }
}
