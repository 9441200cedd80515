/*
 * Picks the SDK creator implementation that matches a platform value.
 */
namespace Jalnera.Applications.SDK
{
    public sealed class SDKCreatorFactory
    {
        /// <summary>
        /// 获取ISDKCrator 接口
        /// </summary>
        public static ISDKCreator GetCreator(PlatformType type)
        {
            switch (type)
            {
                case PlatformType.Windows:
                    return new AndroidCreator();
                case PlatformType.Mac:
                    return new MacCreator();
                case PlatformType.Ios:
                    return new IOSCreator();                 
                // Any platform value without its own case, including enum members added later,
                // falls back to a MacCreator.
                default:
                    return new MacCreator();
            }
        }
    }
}
