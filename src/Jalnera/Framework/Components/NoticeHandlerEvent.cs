/*
 * Serializable UnityEvent with one INotice argument, so handlers can be set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Components
{
    [System.Serializable]
    public class NoticeHandlerEvent : UnityEvent<INotice>
    { }
}
