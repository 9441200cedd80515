/*
 * A camera image effect that draws an expanding ripple from a screen point. StartWaterWave chooses
 * the parameters, restarts two chained DOTween tweens and records the ripple origin. The first
 * tween grows curWaveDistance and then calls StopWaterWave, which fades totalFactor to 0 and runs
 * the caller's callback. OnRenderImage passes these fields to the shader every frame.
 */
using DG.Tweening;
using UnityEngine;

public class WaterWaveEffect : PostEffectBase
{
    private static WaterWaveEffect m_Instance;

    private float distanceFactor = 60f;
    private float timeFactor = -30f;
    private float waveWidth = 0.15f;
    private float curWaveDistance;
    private float totalFactor;
    private float waveSpeed = 0.1f;

    public float waterWaveDis = 0.3f;
    public float waterWaveDur = 1f;
    public float waterWaveDestroyTime = 0.5f;
    public bool isWaterWave = true;

    private Tweener waterWave;
    private Tweener stopWaterWave;
    private TweenCallback waterWaveComplete;

    private Vector4 startPos = new Vector4(0.5f, 0.5f, 0.0f, 0.0f);
    private WaterWaveEffect()
    {

    }
    public static WaterWaveEffect Instance
    {
        get { return m_Instance; }
    }
    void Awake()
    {
        // Whichever instance wakes last becomes the one returned by Instance.
        m_Instance = this;
    }
    // Called by the camera to apply the image effect
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        _Material.SetFloat("_distanceFactor", distanceFactor);
        _Material.SetFloat("_timeFactor", timeFactor);
        _Material.SetFloat("_totalFactor", totalFactor);
        _Material.SetFloat("_waveWidth", waveWidth);
        _Material.SetFloat("_curWaveDis", curWaveDistance);
        _Material.SetVector("_startPos", startPos);
        Graphics.Blit(source, destination, _Material);
    }

    /// <summary>
    /// When isWaterWave is false, the callback runs immediately and no ripple starts. Custom keeps
    /// whatever values SetWaterWaveParam set before the call.
    /// </summary>
    public void StartWaterWave(Vector2 screenPos, TweenCallback action = null,WaterWaveType waterWaveType = WaterWaveType.Point)
    {
        if (!isWaterWave)
        {
            if (action != null)
                action();
            return;
        }
        switch (waterWaveType)
        {
            case WaterWaveType.FullSceen:
                SetWaterWaveParam(1.3f, 3, 0.5f);
                break;
            case WaterWaveType.Point:
                SetWaterWaveParam(0.3f, 1, 0.5f);
                break;
            case WaterWaveType.Custom:
                break;
        }
        waterWaveComplete = action;
        // Killing both tweens lets a new ripple cut off a running one without the old completion
        // step firing.
        if (waterWave != null)
            waterWave.Kill();
        if (stopWaterWave != null)
            stopWaterWave.Kill();
        curWaveDistance = 0;
        totalFactor = 1;
        // Converts pixels to a 0 to 1 viewport position; (960, 540) on a 1920 by 1080 screen
        // becomes (0.5, 0.5).
        startPos = new Vector4(screenPos.x / Screen.width, screenPos.y / Screen.height, 0.0f, 0.0f);
        waterWave = DOTween.To(() => { return curWaveDistance; }, x => curWaveDistance = x, waterWaveDis, waterWaveDur)
        .OnComplete(StopWaterWave);
    }
    private void StopWaterWave()
    {
        // Fades the whole effect out after the ripple reaches waterWaveDis, and runs the stored
        // callback only after the fade ends.
        stopWaterWave = DOTween.To(() => { return totalFactor; }, x => totalFactor = x, 0, waterWaveDestroyTime);
        if (waterWaveComplete != null)
            stopWaterWave.OnComplete(waterWaveComplete);
    }

    public void SetWaterWaveParam(float _WaveDis, float _WaveDur, float _WaveDestroyTime)
    {
        waterWaveDis = _WaveDis;
        waterWaveDur = _WaveDur;
        waterWaveDestroyTime = _WaveDestroyTime;
    }

    /// <summary>
    /// Restores the same values the Point preset uses. Unity also calls a method named Reset in the
    /// editor when the component is reset.
    /// </summary>
    public void Reset()
    {
        waterWaveComplete = null;
        waterWaveDis = 0.3f;
        waterWaveDur = 1f;
        waterWaveDestroyTime = 0.5f;
    }
}
