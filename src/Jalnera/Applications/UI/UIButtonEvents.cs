/*
 * Button wrappers. The plain one optionally attaches a click action, and the generic one forwards
 * a stored value to a settable responder on each click. Purge removes every listener from the
 * button.
 */
using Jalnera.Applications.Interfaces;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{

    /// <summary>
    /// UIEvents Functionally for unity3d GUI events.
    /// Auto create GameObject for IEntitasComponent.
    /// SetEntitas：No need to use.
    /// </summary>
    public class UIButtonEvents : PartsUI<Button>
    {
        public override string EntitasComponentName => nameof(UIButtonEvents);

        public UIButtonEvents(Button ui, UnityAction onClick = null) : base(ui, "UIClick")
        {
            // With no button nothing is attached and Vaild stays false.
            if (Target != null)
            {
                if (onClick != null)
                    Target.onClick.AddListener(onClick);
                Vaild = true;
            }
        }
        protected override void Purge()
        {
            base.Purge();
            if (Target != null)
                Target.onClick.RemoveAllListeners();
        }
    }

    public class UIButtonEvents<T> : UIButtonEvents
    {
        public T Data { get; set; }

        public Action<T> DataResponder { get; set; }

        private T mData;

        public UIButtonEvents(Button ui, T data = default) : base(ui)
        {
            // The base constructor has already run here, so with a button Vaild is already true
            // and no onClick action was added.
            if (Target != null)
                Target.onClick.AddListener(OnClick);
            mData = data;
        }

        protected override void Purge()
        {
            base.Purge();
            mData = default;
            DataResponder = null;
        }

        private void OnClick()
        {
            // Passes mData, the value given to the constructor, and does nothing until
            // DataResponder is assigned.
            if (DataResponder != null)
                DataResponder(mData);
        }
    }
}
