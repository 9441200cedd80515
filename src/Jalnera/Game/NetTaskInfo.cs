namespace Jalnera.Game
{
    /// <summary>
    /// 签到请求的任务 ID（NetSignInCommand 的子命令）
    /// </summary>
    public enum NetTaskInfo
    {
        SIGNIN = NetSignInCommand.SUB_SIGN_IN,
        GETRECORD = NetSignInCommand.SUB_GET_SIGN_IN_RECORD,
    }
}
