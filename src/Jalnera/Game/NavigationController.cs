/*
 * Controller marked Obsolete whose Name is int.MaxValue rather than a Consts entry; it defines
 * nothing else.
 */
using Jalnera.Framework.Cores.Controllers;
using System;
using UnityEngine;

namespace Jalnera.Game
{
    [Obsolete("Will drop it")]
    public class NavigationController : Controller
    {
        public override int Name
        {
            get
            {
                return int.MaxValue;
            }
        }
    }

}
