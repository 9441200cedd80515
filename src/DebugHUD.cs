/*
 * Drives a debug overlay in Unity. On Awake it can hand the log text and line limit to DebugUtils,
 * and it subscribes to three notices from the shared NoticeManager: one shows or hides the whole
 * HUD object, and two push frame-rate and memory strings into their Text fields. OnDestroy
 * unregisters the same three handlers, so the manager keeps no delegates to a destroyed object.
 * Each frame, Update copies isDebug into DebugUtils and shows or hides the log text to match, so
 * toggling the field in the inspector takes effect while running.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework;

public class DebugHUD : MonoBehaviour
{
    public string debugConfigAssetPath = $"Assets/Prefabs/clientConfig.asset";

    public bool isDebug;

    /// <summary>
    /// Passed to DebugUtils only when isDebug is true at Awake; later changes to this value are not
    /// reapplied.
    /// </summary>
    public int logMaxLines = 10;

    [SerializeField]
    Text m_ContollerInfosText;

    [SerializeField]
    Text m_FrameRateText;

    [SerializeField]
    Text m_MemText;

    [SerializeField]
    Text m_DebugText;

    private void Awake()
    {
        if (isDebug)
        {
            DebugUtils.isDebug = isDebug;
            DebugUtils.SetLogMaxLine(logMaxLines);
            DebugUtils.SetLogTextUI(ref m_DebugText);
        }
        var nm = Singletons<NoticeManager>.Instance;
        nm.Register(CoreConsts.FNOTICE_DEBUG_HUD, OnDebugHUDActive);
        nm.Register(CoreConsts.FNOTICE_FRAME_RATE_UPDATE, OnFrameRateUpdate);
        nm.Register(CoreConsts.FNOTICE_MEMEORY_LOG_UPDATE, OnMemUsedInfoUpdate);
    }

    void OnMemUsedInfoUpdate(ref INotice param)
    {
        if (m_MemText != null)
        {
            m_MemText.text = (param as CommonValueNotice<string>).Value;
        }
    }

    void OnFrameRateUpdate(ref INotice param)
    {
        if (m_FrameRateText != null)
        {
            m_FrameRateText.text = (param as CommonValueNotice<int>).Value.ToString();
        }
    }

    void OnDestroy()
    {
        var nm = Singletons<NoticeManager>.Instance;
        nm.Unregister(CoreConsts.FNOTICE_DEBUG_HUD, OnDebugHUDActive);
        nm.Unregister(CoreConsts.FNOTICE_FRAME_RATE_UPDATE, OnFrameRateUpdate);
        nm.Unregister(CoreConsts.FNOTICE_MEMEORY_LOG_UPDATE, OnMemUsedInfoUpdate);
    }

    void OnDebugHUDActive(ref INotice param)
    {
        var boolParam = param as CommonValueNotice<bool>;
        if (boolParam != null)
        {
            // Deactivating the HUD stops its Update calls, but the handlers stay registered until
            // OnDestroy, so a later notice carrying true reactivates it; a notice of any other
            // type gives null from the cast and is ignored.
            gameObject.SetActive(boolParam.Value);
        }
    }
    void Update()
    {
        CheckDebugInfo();
        CheckControllerInfos();
    }
    private void CheckDebugInfo()
    {
        DebugUtils.isDebug = isDebug;
        // activeSelf is checked first so SetActive runs only when the state actually changes, not
        // on every frame.
        if (m_DebugText != null && m_DebugText.gameObject.activeSelf != isDebug)
        {
            m_DebugText.gameObject.SetActive(isDebug);
        }
    }

    private void CheckControllerInfos()
    {
    }
}
