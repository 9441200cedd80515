namespace Jalnera.Game
{
    /// <summary>
    /// 孩子信息请求的任务 ID（NetChildCommand 的子命令）
    /// </summary>
    public enum NetTaskType
    {
        GetChildNameList = NetChildCommand.SUB_GET_CHILD_HOTNICKNAME,
    }
}
