/// <summary>
/// Kind of water wave started by WaterWaveEffect: a small ripple at a tap, a wave over the whole
/// screen, or one that keeps the parameters last set by SetWaterWaveParam.
/// </summary>
public enum WaterWaveType
{
    Point,
    FullSceen,
    Custom,
}
