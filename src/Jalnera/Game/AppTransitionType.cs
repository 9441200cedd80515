namespace Jalnera.Game
{
    /// <summary>
    /// 课程流程要求应用状态机去往的状态（取 ApplicationStateNames 中同义的值）
    /// </summary>
    public static class AppTransitionType
    {
        /// <summary>
        /// 课程中转入儿歌（随后交给它 ChildrenSongStateParam）
        /// </summary>
        public const int TransferToMission = ApplicationStateNames.CHILDREN_SONG;
    }
}
