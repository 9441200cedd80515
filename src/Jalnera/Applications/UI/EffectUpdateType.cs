namespace Jalnera.Applications.UI
{
    /// <summary>
    /// How an effect moves from its start value to its target (EffectInfo.updaterType).
    /// </summary>
    public enum EffectUpdateType
    {
        /// <summary>
        /// start + (target - start) * curve value; curve values above 1 overshoot.
        /// </summary>
        Default = EffectInfo.UPDATE_TYPE_DEFAULT,

        /// <summary>
        /// Lerp from start to target by the curve value, clamped to 0..1.
        /// </summary>
        Lerp = EffectInfo.UPDATER_TYPE_LERP,
    }
}
