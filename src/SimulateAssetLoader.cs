/*
 * Builds asset paths under Assets/AB_Res for prefabs, textures and data files. Each path keeps the
 * folder part of a bundle name or relative path and appends a file name. It also offers static
 * load entry points that take the same pair of arguments.
 */
using UnityEngine;

/// <summary>
/// 模拟资源加载器(AssetBundleManager只在真机运行才有)
/// </summary>
public class SimulateAssetLoader
{
    private static string ConvertAssetPath(string abName, string subAssetName)
    {
        // Example: "ui/main/panel" with "Button" gives a last slash at index 7 and
        // "Assets/AB_Res/res/ui/main/Button.prefab". With no slash, LastIndexOf gives -1, so the
        // file sits directly under the root.
        string fullPath = abName.Substring(0, abName.LastIndexOf("/") + 1) + subAssetName + ".prefab";
        fullPath = "Assets/AB_Res/res/" + fullPath;
        return fullPath;
    }

    private static string ConvertDataPath(string relativePath, string configName)
    {
        // No extension is added here, so configName must already carry one.
        string fullPath = relativePath.Substring(0, relativePath.LastIndexOf("/") + 1) + configName;
        fullPath = "Assets/AB_Res/Datas/" + fullPath;
        return fullPath;
    }

    private static string ConvertAssetTexturePath(string abName, string subAssetName)
    {
        // Uses the same folder rule as the prefab path but appends ".png".
        string fullPath = abName.Substring(0, abName.LastIndexOf("/") + 1) + subAssetName + ".png";
        fullPath = "Assets/AB_Res/res/" + fullPath;
        return fullPath;
    }

    public static GameObject LoadPrefab(string abName, string subAssetName)
    {

        return null;
    }

    public static T Load<T>(string abName, string subAssetName) where T:Object
    {
        return null;
    }

    public static TextAsset LoadJsonText(string relativePath, string configName)
    {

        return null;
    }

    public static Texture2D LoadTexture(string relativePath, string configName)
    {
        return null;
    }
}
