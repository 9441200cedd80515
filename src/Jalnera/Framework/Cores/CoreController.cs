using Jalnera.Framework.Cores.Controllers;

namespace Jalnera.Framework.Cores
{
    /// <summary>
    /// 核心层--数据驱动器(负责实时数据修改=程序内部系统所需的属性数据)
    /// </summary>
    public class CoreController : Controller
    {
        /// <summary>
        /// 控制器名称
        /// </summary>
        public override int Name { get { return CoreConsts.CONTROLLER_CORE; } }
    }
}
