/*
 * UI page that hosts the intro animation: its Init hands setup to the animation component, and
 * Purge drops that reference.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
namespace Jalnera.Game
{
    public class AdmireModePrelusionPage : UIPage 
    {
        public AdmireModePrelusionAnimation prelusionAniamtion;
        bool IsFromLesson = false;

        /// <summary>
        /// The base setup runs first; the animation's Init then fetches its config and registers
        /// the start handler.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            prelusionAniamtion.Init();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            SetIndex(2);
        }

        protected override void Purge()
        {
            base.Purge();
            prelusionAniamtion = null;
        }
    }
}
