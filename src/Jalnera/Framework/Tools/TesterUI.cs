/*
 * Registers with the shared Tester when the singleton is first built and assigns formats to UI log
 * ids 0 to 6, each taking one view, page or panel name.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// UI管理的测试者，为界面加载与打开的日志id登记格式。
    /// </summary>
    public class TesterUI : Singletons<TesterUI>, ITester
    {
        public string Name { get; set; }

        public TesterUI()
        {
            var tester = Singletons<Tester>.Instance;
            tester.AddTester(this);
            // The words error, warning and log are only text inside the format; the id alone
            // chooses which format is used.
            tester.AddLogger(this, 0, "error: UI view {0} is null");
            tester.AddLogger(this, 1, "warning: UI page {0} has no track");
            tester.AddLogger(this, 2, "log: UI panel loader {0} start");
            tester.AddLogger(this, 3, "error: UI panel {0} has no UI component");
            tester.AddLogger(this, 4, "log: UI panel {0} loaded");
            tester.AddLogger(this, 5, "log: UI panel {0} created");
            tester.AddLogger(this, 6, "log: UI {0} opened");
        }
    }
}
