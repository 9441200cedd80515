/*
 * Registers with the shared Tester when the singleton is first built and gives each IOC log id its
 * message format. Callers log by id alone and supply the {0} and {1} arguments.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// IOC容器的测试者，为容器的日志id登记格式。
    /// </summary>
    public class TesterIOC : Singletons<TesterIOC>, ITester
    {
        public string Name { get; set; }

        public TesterIOC()
        {
            var tester = Singletons<Tester>.Instance;
            tester.AddTester(this);
            // Ids 1, 5 and 9 to 11 get no format here; the log level is only text inside each
            // format, while the id alone selects it.
            tester.AddLogger(this, 0, "log: IOC cached interface type {0}");
            tester.AddLogger(this, 2, "warning: IOC no container found for appointer {0}");
            tester.AddLogger(this, 3, "warning: IOC container cache remove failed, resolve id {0}");
            // Id 4 has two placeholders, so a log call for it must pass both the resolve id and
            // the container.
            tester.AddLogger(this, 4, "warning: IOC container cache add failed, resolve id {0}, container {1}");
            tester.AddLogger(this, 6, "log: IOC notice {0} unregistered");
            tester.AddLogger(this, 7, "log: IOC one-time notice {0} removed, notice {1}");
            tester.AddLogger(this, 8, "log: IOC notice {0} reverted to pool");
            tester.AddLogger(this, 12, "log: IOC container {0} start");
            tester.AddLogger(this, 13, "log: IOC container {0} finish");
            tester.AddLogger(this, 14, "error: IOC type {0} is not an interface");
        }
    }
}
