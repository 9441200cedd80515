/*
 * Abstract MonoBehaviour theme base: subclasses must implement init and update, and deactivation
 * defaults to nothing.
 */
using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    public abstract class SkinTheme : MonoBehaviour , IUITheme
    {
        public abstract void InitTheme();
        public abstract void UpdateTheme();
        public virtual void DeactiveTheme() { }
    }
}
