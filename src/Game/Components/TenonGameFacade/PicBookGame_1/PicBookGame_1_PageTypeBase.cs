/*
 * Shared helpers for the question layouts. One reports an answer as a result notice and the other
 * plays a sound; both use pooled notice objects that are returned to the pool right after use.
 */
using UnityEngine;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class PicBookGame_1_PageTypeBase : MonoBehaviour
    {
        public PicBookGame_1_ResPhase resPhase;
        public PicBookGame_1_GamePhase gamePhase;
        /// <summary>
        /// Fills a pooled result notice with the answer index and correctness, with the timeout
        /// flag set to false. It then sends the notice under the game-result name and returns it to
        /// the pool.
        /// </summary>
        public void SendResult(bool isRight,int index)
        {
            Debug.Log(isRight+"    "+index);
            Picbook1ResultNotice notic = Pooling<Picbook1ResultNotice>.From();
            notic.AnsId = index;
            notic.IsRight = isRight;
            notic.IsTimeOut = false;
            notic.SetNoticeName(Consts.NOTICE_VIDEO_GAME_RESULT);
            Singletons<NoticeManager>.Instance.SendNotice(notic);
            Pooling<Picbook1ResultNotice>.To(notic);
        }
        public void PlaySound(string wordSoundName)
        {
            SoundNotice notice = Pooling<SoundNotice>.From();
            notice.PlayAudio(wordSoundName);
            Pooling<SoundNotice>.To(notice);
        }
    }
}
