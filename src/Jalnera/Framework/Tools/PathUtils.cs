/*
 * Builds the folder paths, file URLs and lookup keys used to load asset bundle resources (under
 * res/) and config data (under datas/) on each platform. Desktop and editor builds read and write
 * inside streamingAssetsPath, mobile builds inside persistentDataPath, and packaged read-only
 * copies are reached through streamingAssetsPath. Every string is assembled through
 * GExtension.Append with one shared static StringBuilder. GetDirFromDeviceLocalChecked chooses
 * between the writable copy and the packaged copy using the IPrefabData given to
 * SetPlayerPrefsData, and it reads static fields that GetResReadWriteablePath fills just before.
 */
namespace Jalnera.Framework.Tools{
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using Jalnera.Framework.Interfaces;
    using UnityEngine;

    public static class PathUtils{
        public const string ASSETBUNDLE_MANIFEST = "AssetBundleManifest";
        public const string AB_RESOURCES = "AB_Res/";
        public const string PATH_RES = "res/";
        public const string DOT_AB = ".ab";
        public const string PATH_DATAS = "datas/";
        public const string FILE_HEAD = "file://";
        public const string IOS_RAW = "Raw/";
        public const string JAR_HEAD = "jar:";
        public const int URL_READ_WRITE = 0;
        public const int URL_AB_RES_ROOT_PATH = 1;
        public const int URL_AB_RES_PATH = 2;
        public const int URL_AB_DATA_PATH = 3;
        public const int URL_AB_RES_FILE = 4;
        public const int URL_AB_DATA_FILE = 5;
        public const int URL_RESOURCE_RES = 7;
        public const int URL_RESOURCE_DATA = 8;
        public const int URL_AB_RES_FILE_FROM_READONLY = 9;
        public const int URL_AB_DATA_FILE_FROM_READONLY = 10;
        public const int URL_READ_WRITE_FILE = 11;
        private static string resTypePathFromDeviceLocal = string.Empty;
        private static string keyFromDeviceLocal = string.Empty;
        /// <summary>
        /// Written by GetResReadWriteablePath; GetDirFromDeviceLocalChecked returns it when the
        /// writable copy is chosen.
        /// </summary>
        private static string dirFromDeviceLocal = string.Empty;
        private static string resHeadPathFromDeviceLocal = string.Empty;
        private static StringBuilder mSbd = new StringBuilder();
        private static IPrefabData prefabData{
            set;get;
        }

        private static string resReadWriteablePathValue{
            set;get;
        }

        #region Path
        public static string ABRawSourcePath{
            get{
                return GExtension.Append(Application.dataPath, ref mSbd, "/", AB_RESOURCES);
            }
        }
        
        public static string ABResPath{
            get{
                return GExtension.Append(PathReadWriteable(false), ref mSbd, "/", AB_RESOURCES);
            }
        }
        
        /// <summary>
        /// Same as ABResPath, with Raw/ placed before AB_Res/.
        /// </summary>
        public static string ABResIOSPath{
            get{
                return GExtension.Append(PathReadWriteable(false), ref mSbd, "/", IOS_RAW , AB_RESOURCES);
            }
        }
        
        public static string ResReadWriteablePath{
            get{
                // Computed on first use and cached, since the platform does not change while the
                // program runs.
                if(string.IsNullOrEmpty(resReadWriteablePathValue)){
                    resReadWriteablePathValue = GExtension.Append(PathReadWriteable(false), ref mSbd, "/", AB_RESOURCES, PATH_RES);
                }
                return resReadWriteablePathValue;
            }
        }
        /// <summary>
        /// Every call in this class passes false or nothing, so desktop and editor builds use
        /// streamingAssetsPath as their writable root; unlisted platforms get null.
        /// </summary>
        private static string PathReadWriteable(bool isPersistent = false){
            switch(Application.platform){
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    if(isPersistent){
                        return Application.persistentDataPath;
                    }
                    return Application.streamingAssetsPath;
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    return Application.persistentDataPath;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null on platforms other than Windows, macOS, iPhone and Android.
        /// </summary>
        public static string GetPlatformName(){
            switch (Application.platform){
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.IPhonePlayer:
                    return "Iphone";
                case RuntimePlatform.Android:
                    return "Android";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "MacOSX";
                default:
                    return null;
            }
        }

        public static string GetResPathByNative(bool fromReadOnly = false){
            string path = string.Empty;    
            switch(Application.platform){
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    return GExtension.Append(FILE_HEAD, ref mSbd, ABResPath);
                case RuntimePlatform.Android:
                    if(fromReadOnly){
                        path = GExtension.Append(Application.streamingAssetsPath, ref mSbd,"/", AB_RESOURCES);
                    }else {
                        path = GExtension.Append(FILE_HEAD, ref mSbd, ABResPath);
                    }
                    return path;
                case RuntimePlatform.IPhonePlayer:
                    if(fromReadOnly){
                        return GExtension.Append(FILE_HEAD, ref mSbd, GExtension.Append(Application.streamingAssetsPath, ref mSbd, "/" , AB_RESOURCES));
                    }
                    return GExtension.Append(FILE_HEAD, ref mSbd, ABResPath);
                default:
                    return null;
            }
        }

        #region GetActionPath....
        /// <summary>
        /// Maps a URL_ code to a path; an unknown code such as 6 returns an empty string rather
        /// than null.
        /// </summary>
        public static string GetPath(int type = URL_READ_WRITE) {
            switch (type) {
                case URL_READ_WRITE:
                    return PathReadWriteable();
                case URL_AB_RES_ROOT_PATH:
                    return ABResPath;
                case URL_AB_RES_PATH:
                    return ResReadWriteablePath;
                case URL_AB_RES_FILE:
                    return GExtension.Append(GetResPathByNative(), ref mSbd, PATH_RES);
                case URL_AB_DATA_FILE:
                    return GExtension.Append(GetResPathByNative(), ref mSbd, PATH_DATAS);
                case URL_AB_RES_FILE_FROM_READONLY:
                    return GExtension.Append(GetResPathByNative(true), ref mSbd, PATH_RES);
                case URL_AB_DATA_FILE_FROM_READONLY:
                    return GExtension.Append(GetResPathByNative(true), ref mSbd, PATH_DATAS);
                case URL_RESOURCE_RES:
                    return GExtension.Append(AB_RESOURCES, ref mSbd, PATH_RES);
                case URL_RESOURCE_DATA:
                    return GExtension.Append(AB_RESOURCES, ref mSbd, PATH_DATAS);
                case URL_READ_WRITE_FILE:
                    var path = PathReadWriteable();
                    if(Application.platform == RuntimePlatform.WindowsEditor){
                        return GExtension.Append(FILE_HEAD, ref mSbd, "/", path);
                    }
                    return GExtension.Append(FILE_HEAD, ref mSbd, path);
                default:
                    return string.Empty;
            }
        }
        #endregion
        #endregion
        
        #region ResPath...
        /// <summary>
        /// Config files get the datas/ key, and everything else gets the res/ key.
        /// </summary>
        private static string GetResVersionPrivKey(bool isConfig, string relativePath){
            if(!isConfig){
                return GetResLocalKeyFromRelative(ref relativePath);
            }
            return GetConfigLocalKeyFromRelative(ref relativePath);
        }

        public static string GetDirFromDeviceLocalChecked(ref string relativePath, bool isConfig, string privResKey, bool isNeedResRootPath = true){
            Singletons<Tester>.Instance.ExpressionTestValue(relativePath, Singletons<TesterAssets>.Instance.OnTestDirFromDeviceLocalChecked, true);
            // Always runs first, and it stores dirFromDeviceLocal, which the branch below returns.
            GetResReadWriteablePath(ref relativePath, isConfig, isNeedResRootPath);
            // With no IPrefabData set, or when it lacks privResKey, the packaged read-only path is
            // returned instead of the writable one computed above.
            if(prefabData != null && prefabData.HasPrivRes(privResKey)){
                return dirFromDeviceLocal;
            }else{
                return GetResReadOnlyPath(ref relativePath, isConfig);
            }
        }

        /// <summary>
        /// For example, relativePath "ui/main.ab", a resource and the root flag set give
        /// GetPath(URL_READ_WRITE_FILE) + "/AB_Res/res/ui/main.ab"; with isNeedResRootPath false
        /// the AB_Res/ part is left out.
        /// </summary>
        public static string GetResReadWriteablePath(ref string relativePath, bool isConfig, bool isNeedResRootPath = true){
            resHeadPathFromDeviceLocal = isNeedResRootPath? AB_RESOURCES : string.Empty;
            resTypePathFromDeviceLocal = (isConfig) ? PATH_DATAS : PATH_RES;
            dirFromDeviceLocal = GExtension.Append(GetPath(URL_READ_WRITE_FILE), ref mSbd, "/", resHeadPathFromDeviceLocal, resTypePathFromDeviceLocal , relativePath);
            return dirFromDeviceLocal;
        }
        #endregion
        
        #region key
        /// <summary>
        /// Same choice as GetResVersionPrivKey, driven by versionInfo.IsConfigFile.
        /// </summary>
        private static string GetDeviceLocalKeyFromRelative(ref string abName, ref IResVersionInfo versionInfo){
            string keyFromRelative;
            if(versionInfo.IsConfigFile){
                keyFromRelative = GetConfigLocalKeyFromRelative(ref abName);
            }else{
                keyFromRelative = GetResLocalKeyFromRelative(ref abName);
            }
            return keyFromRelative;
        }
        
        /// <summary>
        /// For example, "ui/main.ab" gives "AB_Res/res/ui/main.ab", and the config form gives
        /// "AB_Res/datas/ui/main.ab".
        /// </summary>
        public static string GetResLocalKeyFromRelative(ref string relativePath){
            return GExtension.Append(AB_RESOURCES, ref mSbd, PATH_RES, relativePath);
        }
        
        public static string GetConfigLocalKeyFromRelative(ref string relativePath){
            return GExtension.Append(AB_RESOURCES, ref mSbd, PATH_DATAS, relativePath);
        }
        #endregion
        
        /// <summary>
        /// Always includes AB_Res/, whatever isNeedResRootPath was, since both read-only codes are
        /// built on it.
        /// </summary>
        private static string GetResReadOnlyPath(ref string relativePath, bool isConfig){
            return GExtension.Append(GetPath(isConfig ? URL_AB_DATA_FILE_FROM_READONLY : URL_AB_RES_FILE_FROM_READONLY), ref mSbd, relativePath);
        }
        
        /// <summary>
        /// For example, "hero" gives "hero/hero.ab"; with hasDotABEnding, "hero.ab" first loses its
        /// last three characters and gives the same result. The last three characters are cut
        /// whatever they are, and a name shorter than three characters throws.
        /// </summary>
        public static string GetABResName(this string abName, bool hasDotABEnding = false){
            string resName = abName;
            if(hasDotABEnding){
                resName = resName.Substring(0, resName.Length - DOT_AB.Length);
            }
            resName = GExtension.Append(resName, ref mSbd , "/" , resName , DOT_AB);
            return resName;
        }
        
        /// <summary>
        /// Until this is called, GetDirFromDeviceLocalChecked always falls back to the read-only
        /// path.
        /// </summary>
        public static void SetPlayerPrefsData(IPrefabData target){
            prefabData = target;
        }
    }
}
