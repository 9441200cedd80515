/*
 * Adds this scene's Spine animations to the card init phase and clears isWhale so the cards use
 * the ordinary drop sounds. InitAnim plays a laugh sound, runs pangxie once and runs wuya once.
 * When wuya completes, WuYaDaiji switches that skeleton to a looping shuo1. HintAnim plays shuo2
 * once on the same skeleton, then returns it to the same loop.
 */
using Jalnera.Framework.ObjectPool;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    public class CrabInitPhase : KnockToothInitPhase
    {
        public SkeletonAnimation crabAnim;
        public SkeletonAnimation wuya;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            isWhale = false;
        }

        protected override void InitAnim()
        {
            base.InitAnim();
            Foundation.PlayGameAudio("game7_funny_laugh");
            crabAnim.state.SetAnimation(0, "pangxie", false);
            wuya.state.SetAnimation(0, "wuya", false).Complete += WuYaDaiji;
        }

        public void WuYaDaiji(Spine.TrackEntry trackEntry)
        {
            wuya.state.Complete -= WuYaDaiji;
            wuya.state.SetAnimation(0, "shuo1", true);
        }

        protected override void HintAnim()
        {
            base.HintAnim();
            wuya.state.SetAnimation(0, "shuo2", false).Complete += WuYaDaiji;
        }
    }
}
