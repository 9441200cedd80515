/*
 * Method-name strings for the children's song flow, passed to IOCManager.Emit and Appoints to
 * reach the handlers with those names.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 儿歌流程经 IOCManager.Emit / Appoints 调用的方法名
    /// </summary>
    public static class ICommand
    {
        /// <summary>
        /// Each value must match its handler's name exactly; changing a string here changes the
        /// target of every call that uses the constant.
        /// </summary>
        public const string GET_IS_SHOW_SHOT_ANIMATION = "GetIsShowShotAnimation";
        public const string GET_IS_FROM_LESSON = "GetIsFromLesson";
        public const string GET_IS_EXPERIENCE = "GetIsExperience";
        public const string GET_IS_FROM_NAVIGATION = "GetIsFromNavigation";
        public const string GET_SHOT_CONFIG_NAME = "GetShotConfigName";
        public const string SHOT_READY = "ShotReady";
        public const string ADMIRE_SHOT_ANIMATION_END = "AdmireShotAnimationEnd";
        public const string GET_CHILD_CARD = "GetChildCard";
        public const string CHILDREN_SONG_FINISH = "ChildrenSongFinish";
        public const string BACK_SONG_MENU = "BackSongMenu";
        public const string SET_CHILDREN_SONG_CONTAINER = "SetChildrenSongContainer";
        public const string OPEN_MAIN_BGM = "OpenMainBGM";
        public const string CLOSE_SONG_MENU = "CloseSongMenu";
        public const string CHANGE_SONGITEM_VIEW_SELECTED = "ChangeSongItemViewSelected";
    }
}
