/*
 * A placeholder Transform effect that does nothing: every update, stop and reset method is empty,
 * and Apply only sets Vaild to false. It passes "UIEffectDefault" to its base yet reports
 * "UIEffects" as its component name.
 */
using Jalnera.Applications.UI;
using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    public class UIEffectEmpty : Applications.UI.PartsUI<Transform>, Interfaces.IPartsEffect
    {

        private TransformEffectProcessor mEffectFields;

        public UIEffectEmpty(Transform ui) : base(ui, "UIEffectDefault")
        {
            mEffectFields = default(TransformEffectProcessor);
            EffectCallbacks = new TransformEffectCallbacks();
        }

        /// <summary>
        /// Purge disposes the callback holder created in the constructor and then calls Release.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();

            EffectCallbacks.Dispose();

            Release();
        }
        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }
        public void Apply(int time)
        {
            Vaild = false;
        }
        public void SetInfo(EffectInfo info)
        {
            
        }
        public void DirectSet() { }
        public void Stop() { }
        public void Proceed() { }
        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        public void EffectUpdater(int time) { }
        public void ResetEffect() { }
        public override string EntitasComponentName { get { return "UIEffects"; } }
    }
}
