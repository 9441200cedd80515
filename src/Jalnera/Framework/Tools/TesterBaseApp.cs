/*
 * Registers this singleton with the shared Tester when it is first built and maps the three
 * generic ColorType log ids to a bare "{0}" format, so their messages are printed unchanged.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 框架应用层的测试者，其日志只用通用id（ColorType）。
    /// </summary>
    public class TesterBaseApp : Singletons<TesterBaseApp>, ITester
    {
        public string Name { get; set; }

        public TesterBaseApp()
        {
            var tester = Singletons<Tester>.Instance;
            tester.AddTester(this);
            tester.AddLogger(this, ColorType.Log, "{0}");
            tester.AddLogger(this, ColorType.Warn, "{0}");
            tester.AddLogger(this, ColorType.Error, "{0}");
        }
    }
}
