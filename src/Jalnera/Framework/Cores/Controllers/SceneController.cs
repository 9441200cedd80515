/*
 * Controller subclass that only changes its Name key from int.MaxValue to the fixed value -2001.
 */
namespace Jalnera.Framework.Cores.Controllers
{
    /// <summary>
    /// 场景控制器
    /// </summary>
    public class SceneController : Controller
    {
        /// <summary>
        /// 名称
        /// </summary>
        public override int Name
        {
            get
            {
                return -2001;
            }
        }
    }
}
