/*
 * UnityEvent carrying PointerEventData, so listeners can be wired in the inspector.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Jalnera.Game
{
    [Serializable]
    public class UIPointerAreaEvent : UnityEvent<PointerEventData> { }
}
