/*
 * Handles clicks during game one's pick step, relying on Game1InitAnimPhase for the quick
 * pronunciation, the shared split bubble and the pass wait time. A correct pick is counted, plays
 * two sounds, spawns a copy of the split prefab at the picked bubble and, on the second correct
 * pick, hides the shared bubble. Both correct picks and mistakes feed Foundation's counters.
 */
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    public class Game1PickPhase : PickShapeClickPhase
    {
        /// <summary>
        /// 开场
        /// </summary>
        Game1InitAnimPhase game1Init;
        /// <summary>
        /// Counts the correct picks handled by this phase; a value of 1 reopens input after the
        /// pronunciation, and a value of 2 hides the shared split bubble.
        /// </summary>
        int curClickIndex = 0;

        /// <summary>
        /// 选择正确的气泡时，打开泡泡的动画
        /// </summary>
        public SkeletonAnimation split;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            // Must be set before any pick, because PickCorrect and Pass both call into it.
            game1Init = Foundation.GetPhase<Game1InitAnimPhase>();
        }

        protected override void OnClickDown(Jalnera.Framework.Cores.Interacters.InputData arg0)
        {
            base.OnClickDown(arg0);

            WaterWaveEffect.Instance.StartWaterWave(arg0.screenPosition);
        }

        protected override void PickCorrect(Transform tf)
        {
            base.PickCorrect(tf);

            this.curClickIndex++;
            Foundation.PlayGameAudio("game_01_ball_explore");

            // PlayedAudioEnd runs after the quick pronunciation has finished.
            game1Init.PlayCorrectAudio(PlayedAudioEnd);

            // The copy is parented to this phase's parent and placed on the picked bubble, so its
            // one-shot animation plays where the click landed.
            var working = GameObject.Instantiate(split);
            working.transform.parent = this.transform.parent;
            working.transform.position = tf.position;
            working.state.SetAnimation(0, "paopao-stand", false);
            game1Init.bubble_Split.state.SetAnimation(0, "paopao_xiaoshi_you_daiji", true);
        
            if (this.curClickIndex == 2)
            {
                //把左侧的气泡，隐藏掉气泡
                game1Init.bubble_Split.gameObject.SetActive(false);
            }

            Foundation.DataCorrect++;
        }

        void BubbleStandRight(Spine.TrackEntry trackEntry)
        {
            game1Init.bubble_Split.state.Complete -= BubbleStandRight;
            game1Init.bubble_Split.state.SetAnimation(0, "paopao_xiaoshi_you_daiji", true);
        }

        /// <summary>
        /// SetWaitTime runs before base.Pass, so the pass phase's waitNextTime is already set when
        /// the pass begins.
        /// </summary>
        protected override void Pass()
        {
            game1Init.SetWaitTime();
            base.Pass();
        }

        protected override void PickMistake(Transform arg0)
        {
            base.PickMistake(arg0);
            Foundation.DataMistake++;
        }

        private void PlayedAudioEnd()
        {
            // Input is reopened only after the first correct pick; after the second, it stays as
            // the base class left it.
            if (this.curClickIndex == 1)
            {
                mouseInputer.OpenInput();
            }
        }

    }

}
