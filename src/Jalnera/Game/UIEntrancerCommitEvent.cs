/*
 * UnityEvent carrying an INotice, so inspector-wired listeners get commit notices.
 */
using System;
using UnityEngine.Events;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    [Serializable]
    public class UIEntrancerCommitEvent : UnityEvent<INotice> { }
}
