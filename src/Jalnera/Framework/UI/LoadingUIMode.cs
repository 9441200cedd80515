namespace Jalnera.Framework.UI
{
    /// <summary>
    /// Names of loading-progress modes; they are compared as strings, so keep the values stable.
    /// </summary>
    public static class LoadingUIMode
    {
        /// <summary>
        /// The loading prggress mode of default,like every other window.
        /// </summary>
        public const string Mode_Default = "default";

        /// <summary>
        /// The loading prggress mode of custom.
        /// </summary>
        public const string Mode_Custom = "custom";
    }
}
