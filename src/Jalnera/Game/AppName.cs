namespace Jalnera.Game
{
    /// <summary>
    /// 实体系统名（取 SystemConstant 中同义的名字）
    /// </summary>
    public static class AppName
    {
        public const string AppName_UI_UISystem = SystemConstant.UISYSTEM;
    }
}
