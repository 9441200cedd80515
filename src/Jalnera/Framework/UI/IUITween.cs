/*
 * Abstract MonoBehaviour base whose subclasses initialize a tween and receive open and close
 * callbacks.
 */
using System;
using UnityEngine;

namespace Jalnera.Framework.UI
{
    public abstract class IUITween : MonoBehaviour
    {
        public abstract void InitTween(object val);
        public abstract void WhenOpen(Action onOpen);
        public abstract void WhenClose(Action onClose);
    }

}
