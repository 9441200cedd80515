/*
 * Exposes Consts.CONTROLLER_EVALUATING as this controller's Name and adds no other behavior.
 */
using Jalnera.Framework.Cores.Controllers;
using UnityEngine;

namespace Jalnera.Game
{
    public class EvaluatingController : Controller
    {
        public override int Name
        {
            get
            {
                return Consts.CONTROLLER_EVALUATING;
            }
        }
    }
}
