/*
 * Plays the end-of-round animation after a correct match. At 0.5 s it plays the celebration sound
 * and the window-closing clip for the layout read from DragShapeAnimPhase. At 1.0 s the windows
 * shrink and at 1.5 s the light turns on. At 2.0 s the submarine leaves and any unmatched bubble
 * sinks. When the exit tween ends, the engine loop stops and Next(readyParam) runs.
 */
using System.Collections;
using DG.Tweening;
using Jalnera.Framework.Cores;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    public class DragShapePassAnimPhase : GamePhase
    {
        private ReadyParam readyParam;

        [SerializeField] private SkeletonAnimation submarine_Spine;
        [SerializeField] private Transform submarine_Tf;

        [SerializeField] private Transform submarineExit_anchor;

        [SerializeField] private SpriteRenderer window_L;
        [SerializeField] private SpriteRenderer window_R;

        [SerializeField] private Transform cam;
        [SerializeField] private Transform camPos;

        private int openWindow;

        private IReadyGamePhase readyGamePhase;
        private DragShapeAnimPhase initPhase;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);

            initPhase = Foundation.GetPhase<DragShapeAnimPhase>();
            // Read from the animation phase, which must already have run GetConfig for this round.
            openWindow = initPhase.OpenWindow;

            readyGamePhase = Foundation.GetReadyGamePhase();
            // The param passed in is not used; the ready phase's ReadyParam is forwarded on exit.
            readyParam = readyGamePhase.ReadyParam;
            StartCoroutine(PlayedWordAudio());
        }

        private IEnumerator PlayedWordAudio()
        {
            yield return new WaitForSeconds(0.5f);
            Foundation.PlayGameAudio("game_01_selebrate");

            switch (openWindow)
            {
                case 0:
                    submarine_Spine.state.SetAnimation(0, "guanchuang", false);
                    break;
                case 1:
                    submarine_Spine.state.SetAnimation(0, "guanchuang2", false);
                    break;
                case 2:
                    submarine_Spine.state.SetAnimation(0, "guanchuang3", false);
                    break;
            }

            // Both coroutines start together, and their delays are counted from this point.
            StartCoroutine(DisAppearWindow());
            StartCoroutine(CloseWindow());
            Foundation.PlayGameAudio("game_01_boat_engine", 0, callback: null, loop: true);

            yield return new WaitForSeconds(1f);
            initPhase.light.SetActive(true);
        }

        private IEnumerator DisAppearWindow()
        {
            yield return new WaitForSeconds(0.5f);
            Foundation.PlayGameAudio("game_01_boat_engine_close_gate");
            window_L.transform.DOScale(0, 0.3f);
            window_R.transform.DOScale(0, 0.3f);
        }

        private IEnumerator CloseWindow()
        {
            yield return new WaitForSeconds(1.5f);
            // With a next stage, the submarine leaves at once with InCirc easing. With none (-1),
            // the camera moves first, then the submarine leaves with default easing.
            if (readyGamePhase.StageNext != -1)
            {
                StartCoroutine(PlayWaterAudio());
                Foundation.PlayGameAudio("game_01_boat_engine_alarm");

                  submarine_Tf.DOMove(submarineExit_anchor.position, 3)
                    .OnComplete(PassAnimEnd).SetEase(Ease.InCirc);
            }
            else
            {
                cam.DOMove(camPos.position, 1f).OnComplete(() =>
                {
                    submarine_Tf.DOMove(submarineExit_anchor.position, 3)
                        .OnComplete(PassAnimEnd);
                });
            }

            submarine_Spine.state.SetAnimation(0, "stand", true);

            // Only the single-window layouts set mistake; it moves 3 units down in local y over 1
            // s.
            if (initPhase.mistake != null)
            {
                initPhase.mistake.transform.DOLocalMove(initPhase.mistake.transform.localPosition - new Vector3(0, 3, 0), 1f);
            }
        }

        private IEnumerator PlayWaterAudio()
        {
            yield return new WaitForSeconds(1f);
            Foundation.PlayGameAudio("game_01_boat_engine_water");
        }

        private void PassAnimEnd()
        {
            Foundation.StopGameAudio("game_01_boat_engine");
            Next(this.readyParam);
        }

        public void WindowSprite(SpriteRenderer s)
        {
            // Fades the renderer to full opacity in 0.2 s, up from the 0.2 alpha Init left.
            s.DOFade(1, 0.2f);
        }
    }
}
