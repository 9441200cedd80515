/*
 * Base MonoBehaviour for picture-book screens. It holds the serialized panel, text and
 * pause-button references, wires the pause button in Awake and unwires it in OnDestroy. Pausing
 * goes through Unity's global Time.timeScale: PauseGame toggles it, and ResetIsPause forces it
 * back to running. Subclasses extend OpenUI and GoBackToOther.
 */
using Jalnera.Framework.Interfaces;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using System;

namespace Jalnera.Game
{
  public class PicbookBase : MonoBehaviour, IDispose
  {
    /// <summary>
    /// Hover time per page in seconds; the Range attribute keeps the inspector value between 3 and
    /// 5.
    /// </summary>
    [SerializeField][HeaderAttribute("绘本悬停时间")][Range(3, 5)]
    protected float m_PicStopTime = 3f;
    [SerializeField]
    protected Button m_PauseBtn = null;
    [SerializeField]
    protected RectTransform m_Panel_left = null;
    [SerializeField]
    protected RectTransform m_Panel_right = null;
    [SerializeField]
    protected RectTransform m_Panel_bottom = null;
    [SerializeField]
    protected GameObject m_Panel = null;
    [SerializeField]
    protected Text m_ConnectHitCard = null;
    [SerializeField]
    protected GameObject m_TextContent = null;
    [SerializeField]
    protected PicbookPanelCom m_PicPanelCom = null;
    protected FramesTimer mPicStopTimer;

    protected bool isPause = false;
    protected int mResCount = 0;

    protected virtual void Awake()
    {
      if (m_PauseBtn != null)
      {
        m_PauseBtn.onClick.AddListener(PauseGame);
      }
    }

    protected virtual void OnDestroy()
    {
      //--取消监听
      if (m_PauseBtn != null)
      {
        m_PauseBtn.onClick.RemoveAllListeners();
      }
      isPause = false;
      m_PauseBtn = null;
      m_Panel_left = null;
      m_Panel_right = null;
      m_Panel_bottom = null;
      m_Panel = null;
      m_ConnectHitCard = null;
      m_PicPanelCom = null;

      mPicStopTimer.Reclaim();
      mPicStopTimer = null;

    }

    /// <summary>
    /// Setting the flag first makes the base PauseGame take its resume branch, so the call ends
    /// with timeScale 1 and the resume-state sprite.
    /// </summary>
    public void ResetIsPause()
    {
      isPause = true;
      PauseGame();
    }

    public virtual void OpenUI()
    {
      if (m_Panel != null)
      {
        m_Panel.SetActive(true);
      }
      if (m_ConnectHitCard != null)
      {
        m_ConnectHitCard.gameObject.SetActive(true);
      }
    }

    /// <summary>
    /// Time.timeScale is global, so 0 freezes every scaled-time update in the scene, not only this
    /// screen; the button sprite is swapped to match the new state.
    /// </summary>
    protected virtual void PauseGame()
    {
      if (!isPause)
      {
        Time.timeScale = 0;
        m_PauseBtn.image.sprite = AssetBundlesManager.Instance.GetAsset<Sprite>(Consts.GetUIABName("ui_picturebook_page", true), "pb_bofang");
        isPause = true;
      }
      else
      {
        Time.timeScale = 1;
        m_PauseBtn.image.sprite = AssetBundlesManager.Instance.GetAsset<Sprite>(Consts.GetUIABName("ui_picturebook_page", true), "pb_zanting@2x");
        isPause = false;
      }
    }

    public virtual void GoBackToOther()
    {

    }

    public virtual void Dispose()
    {
      // DestroyImmediate(this) removes only this component, not its GameObject, and runs OnDestroy
      // at once.
      DestroyImmediate(this);
    }
  }
}
