/*
 * A debug configuration whose only member puts its values back.
 */
namespace Jalnera.Framework.Data
{
    /// <summary>
    /// 调试配置。
    /// </summary>
    public interface IJalneraDebugConfig
    {
        void ResetValues();
    }
}
