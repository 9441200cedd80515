/*
 * A Spine reference component whose commit also dispatches the lock-client notice, sends the
 * committed SpineRefComponent as a command in a pooled notice, and resets IsCloseExtend.
 */
using UnityEngine;
using Spine;
using DG.Tweening;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class ClientLockDownRefComponent : SpineRefComponent
    {
        public SpriteRenderer bg_day;
        public SpriteRenderer bg_night;

        public bool IsCloseExtend { get; set; }

        protected override void Commit(ref SpineDef spineDef)
        {
            base.Commit(ref spineDef);
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_BOOL_LOCK_CLIENT);

            // The notice comes from the object pool and carries the SpineRefComponent from
            // spineDef.
            var notice = Pooling<CommonValueNotice<SpineRefComponent>>.From();
            notice.SetValue(spineDef.spineRefComp);
            NoticeManagerExtensions.SendCommand(notice
                    , 101
                    , 1031
                    , 2);
            // Reset to false on every commit.
            IsCloseExtend = false;
        }
    }
}
