/*
 * Adds a UI effect to the shared view effect: playing it runs the base view effect first and then
 * starts the serialized UIEffectComponent, which is also the component handed out for the effect.
 */
using Jalnera.Applications.UI;
using Jalnera.Applications.View;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Jalnera.Game
{
    public class GameViewEffect : ViewEffectComponent
    {
        [SerializeField]
        private UIEffectComponent m_UIEffect;

        /// <summary>
        /// Runs the base effect before starting m_UIEffect, so m_UIEffect must be assigned in the
        /// inspector or this throws.
        /// </summary>
        public override void PlayViewEffect()
        {
            base.PlayViewEffect();
            m_UIEffect.StartEffect();
        }

        public override Component EffectComponent()
        {
            return m_UIEffect;
        }
    }
}
