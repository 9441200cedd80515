using System;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// 被触发时
    /// </summary>
    [Serializable]
    public class UIPointerAreaInvkedEvent : UnityEvent { }
}
