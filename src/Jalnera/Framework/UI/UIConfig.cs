namespace Jalnera.Framework.UI
{
    //初始化规范系统名字
    public class UIConfig
    {
        //UI预设路径的前缀---------------
        public const string UI_Path_Prefabs = "UI/";
        //UI模块 输出日志标签
        public const string UI_Tag_Log = "UIManager";
    }
}
