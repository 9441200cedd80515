/*
 * Resource version checks against the client's ResVersionConfig. GetResLocalVersion returns a
 * version string, reports an int code through result, and by default also checks that the packed
 * copy exists.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IResVersionsHolder
    {  
        void CheckAutoUpdateVersion(ref IResVersionInfo resVersInfo, string defaultVersion = "");
        void FileExistsOrResetDynamic(ref IResVersionInfo resVersInfo, ref ResVersion packResVer);
        string GetResLocalVersion(ref IResVersionInfo resVersInfo, ref ResVersion packResVer, out int result, string defaultVersion = "",bool isCheckPackedExists = true);

        ResVersionConfig ClientResVersion { get; }
    }
}
