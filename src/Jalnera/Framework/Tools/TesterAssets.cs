/*
 * Registers this tester's formats with the Tester singleton once, when the instance is built. It
 * then logs asset-loading events by passing itself and an id, so each call picks up the matching
 * format. LogAfterLoaded, CheckAssetValidable and the OnTest methods only choose an id and order
 * their values to fit that format's placeholders.
 */
namespace Jalnera.Framework.Tools
{
    using Jalnera.Framework.Interfaces;
    using UnityEngine;

    /// <summary>
    /// 资源加载的测试者，为加载日志id登记格式，并提供资源版本信息的检查方法。
    /// </summary>
    public class TesterAssets : Singletons<TesterAssets>, ITester
    {
        public string Name { get; set; }

        public TesterAssets()
        {
            var tester = Singletons<Tester>.Instance;
            // The AddLogger calls that follow find the tester already added.
            tester.AddTester(this);
            // These ids are looked up under this instance, so they do not collide with other
            // testers' ids, and being positive they never get the Trace, Warn or Error handling.
            tester.AddLogger(this, 2, "log: AB {0} added");
            tester.AddLogger(this, 3, "error: AB {0} not stored, the loaded list is gone");
            tester.AddLogger(this, 4, "warning: dynamic update res {0} is not loaded");
            tester.AddLogger(this, 6, "error: assets load failed {0}, {1}");
            tester.AddLogger(this, 7, "warning: AB manifest is set already");
            tester.AddLogger(this, 8, "log: assets item {0} back to pool");
            tester.AddLogger(this, 9, "warning: assets loader {0} has no url");
            tester.AddLogger(this, 10, "error: assets load retried out {0}");
            tester.AddLogger(this, 11, "log: asset bundle loaded {0}, from {1}");
            tester.AddLogger(this, 12, "error: asset bundle is null, from {0}");
            tester.AddLogger(this, 13, "error: asset {0} not found in AB {1}");
            // The id 14 format takes three values; fewer would throw FormatException inside
            // Output, and the line would fall back to the raw format followed by the values.
            tester.AddLogger(this, 14, "error: assets loader error {0}, code {1}, url {2}");
            tester.AddLogger(this, 15, "log: simple loader {0} created");
            tester.AddLogger(this, 16, "log: simple loader start, assets {0}");
            tester.AddLogger(this, 17, "log: res {0} {1}");
            tester.AddLogger(this, 18, "error: assets load failed url {0}");
        }

        /// <summary>
        /// 下载完成后输出资源包，资源包为null时输出错误
        /// </summary>
        public void LogAfterLoaded(int id, AssetBundle assets, string url)
        {
            if (assets != null)
            {
                // The id's format receives the bundle name as {0} and the url as {1}; id 11, for
                // example, prints "log: asset bundle loaded <name>, from <url>".
                Singletons<Tester>.Instance.Log(this, id, assets.name, url);
            }
            else
            {
                // A null bundle always logs under id 12 with the url, whatever id was passed in.
                Singletons<Tester>.Instance.Log(this, 12, url);
            }
        }

        /// <summary>
        /// 资源无效时输出AB包名与资源名
        /// </summary>
        public void CheckAssetValidable(bool isInvalid, ref string abName, ref string subAssetName)
        {
            if (isInvalid)
            {
                // Values follow the order of format 13: the asset name fills {0} and the bundle
                // name fills {1}; the ref parameters are only read.
                Singletons<Tester>.Instance.Log(this, 13, subAssetName, abName);
            }
        }

        public void OnTestFirstBatchesRes(IResVersionInfo info)
        {
            LogInfo("first batch", info);
        }

        public void OnTestCheckDynamicRes(IResVersionInfo info)
        {
            LogInfo("check dynamic", info);
        }

        public void OnTestDynamicAB(IResVersionInfo info)
        {
            LogInfo("dynamic AB", info);
        }

        public void OnTestAutoUpdateItem(string relativePath)
        {
            // Id 17's format "log: res {0} {1}" puts the title first, so this prints "log: res
            // auto update item " followed by the path.
            Singletons<Tester>.Instance.Log(this, 17, "auto update item", relativePath);
        }

        public void OnTestDirFromDeviceLocalChecked(string relativePath)
        {
            Singletons<Tester>.Instance.Log(this, 17, "device local dir", relativePath);
        }

        private void LogInfo(string title, IResVersionInfo info)
        {
            // A null info is logged as the text "null" and its members are not read.
            Singletons<Tester>.Instance.Log(this, 17, title, info == null ? "null" :
                string.Format("{0} dir = {1}, version = {2}, dynamic = {3}", info.ResourceName, info.ResourceDir, info.VersionCode, info.IsNeedDynamicUpdate));
        }
    }
}
