/*
 * After a pass in round 3, marked by StageNext of -1, turns the init phase's wheel once from 0 to
 * -360 degrees with an ease-in over 5 s, then resets it to 0 and repeats a linear 5 s turn
 * forever, before the usual pass handling.
 */
using DG.Tweening;
using UnityEngine;

namespace Jalnera.Game {
    public class FerrisWhellDragPhase : DragPhase {
        protected override void Pass() {
            if (readyGamePhase.StageNext == -1) {
                FerrisWheelInitPhase ferrisWheelInit = Foundation.GetPhase<FerrisWheelInitPhase>();
                if (ferrisWheelInit != null) {
                    ferrisWheelInit.FreeisWhellAngle = 0;
                    DOTween.To(() => ferrisWheelInit.FreeisWhellAngle, x => ferrisWheelInit.FreeisWhellAngle = x, -360, 5).SetEase(Ease.InSine).OnComplete(() => {
                        ferrisWheelInit.FreeisWhellAngle = 0;
                        DOTween.To(() => ferrisWheelInit.FreeisWhellAngle, x => ferrisWheelInit.FreeisWhellAngle = x, -360, 5).SetEase(Ease.Linear).SetLoops(-1);
                    });
                }
            }
            base.Pass();
        }
    }
}
