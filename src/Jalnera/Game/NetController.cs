/*
 * Derives from GameController and exposes Consts.CONTROLLER_NET as its Name. It defines no other
 * members or behavior.
 */
using Jalnera.Framework.Cores.Controllers;
using Jalnera.AppointerIOC.Attributes;
using UnityEngine;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    public class NetController : GameController
    {
        public override int Name
        {
            get
            {
                return Consts.CONTROLLER_NET;
            }
        }

       
    }
}
