namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// A runtime permission; the answer of RequestPermission names it "android.permission." + name.
    /// </summary>
    public enum PermissionRequestCode
    {
        CAMERA,
        RECORD_AUDIO,
        READ_EXTERNAL_STORAGE,
    }
}
