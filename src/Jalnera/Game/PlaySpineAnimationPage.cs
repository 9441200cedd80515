using Spine;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    public partial class PlaySpineAnimationPage : UIPage
    {
  
        public Spine.Unity.SkeletonAnimation tmpSpine;
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);     
            PlaySpine();
        }

        void PlaySpine()
        {
            // Track 0, no loop; Completed is added on every open.
            tmpSpine.state.SetAnimation(0, "animation", false);    
            tmpSpine.state.Complete += Completed;
        }
        /// <summary>
        /// The animation has played once: the handler unhooks itself, so the next open adds it
        /// again, and the page closes.
        /// </summary>
        void Completed(TrackEntry trackEntry)
        {
            tmpSpine.state.Complete -= Completed;
            Close();
        }
    }
}
