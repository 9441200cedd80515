/*
 * In Awake, announces this component through a pooled DragShapeReadyNotice sent via the
 * NoticeManager singleton, before its own Start runs.
 */
using UnityEngine;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
    public class DragShapeStart : MonoBehaviour
    {
        void Awake()
        {
            var drsNotice = Pooling<DragShapeReadyNotice>.From();
            drsNotice.Reinit(this);
            Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Managers.NoticeManager>.Instance.SendNotice(drsNotice);
        }
    }
}
