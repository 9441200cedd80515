using Jalnera.Applications.UI;

namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A UI effect on a transform: set up from an EffectInfo, advanced by the UI system through
    /// Apply while Vaild, and reporting start and completion through its callbacks.
    /// </summary>
    public interface IPartsEffect : IUI, IEntitasComponentRelease
    {
        TransformEffectCallbacks EffectCallbacks { get; }

        void SetInfo(EffectInfo info);

        void Apply(int time);

        void EffectUpdater(int time);

        void DirectSet();

        void ResetEffect();
    }
}
