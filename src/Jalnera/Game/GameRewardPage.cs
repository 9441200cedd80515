/*
 * Reward widget that plays the looping reward Spine animation on open. At the first completion it
 * closes itself and sends the close-reward notice.
 */
using UnityEngine;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Spine.Unity;
using Spine;

namespace Jalnera.Game
{
    public class GameRewardPage : UIWidget
    {
        [SerializeField]
        private SkeletonGraphic m_RewardAnimation = null;
        protected override void Init()
        {
            base.Init();
            // Marked visible as soon as the widget is created.
            this.IsVisable = true;
        }

        protected override void Purge()
        {
            base.Purge();
            m_RewardAnimation = null;
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            m_RewardAnimation.AnimationState.SetAnimation(0, "taiyanghua", true);
            // A looping Spine animation raises Complete at the end of each loop, so the first pass
            // closes the widget.
            m_RewardAnimation.AnimationState.Complete += OnAnimationCompleted;
        }

        private void OnAnimationCompleted(TrackEntry obj)
        {
             // Unsubscribing first keeps handlers from stacking across later opens.
             m_RewardAnimation.AnimationState.Complete -= OnAnimationCompleted;
            Close();
            Singletons<NoticeManager>.Instance.SendNotice(Consts.NOTICE_CLOSE_REWARD_WINDOW);
        }

        public override UIMaskMode MaskLucenyType
        {
            get
            {
                return UIMaskMode.Translucence;
            }
        }
    }
}
