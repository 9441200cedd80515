/*
 * Pairs an instrument's audio source with its draggable InstrumentMouse. It sets the mouse's
 * instrument type and sprite from an id and plays clips loaded by bundle and asset name.
 */
using Jalnera.Framework;
using Jalnera.Framework.Managers;
using UnityEngine;

public class InstrumentsItem : MonoBehaviour
{
    #region Field  
    // 乐器声音
    public AudioSource mAudioSource;

    // 鼠标
    public InstrumentMouse mInstrumentMouse;

    // 声音片断
    private AudioClip mAudioClip;
    //（声音动作性的图片播放）
    private Sprite m_sprite;
    #endregion
    #region Method
    private void Start()
    {

    }
    /// <summary>
    /// 设置乐器的spine和他的id
    /// </summary>
    /// <param name="id"></param>
    public void SetInstrumentsSprite(int id)
    {
        mInstrumentMouse.InstrumentType = id;
        // The asset name is built from "instrument-" and the id; a missing sprite leaves the
        // icon's current sprite unchanged.
        m_sprite = AssetBundlesManager.Instance.GetAsset<Sprite>(Consts.GetUIABName("ui_children_song_instrument", true), "instrument-".Append(id.ToString()));
        if (m_sprite != null)
        {
            mInstrumentMouse.InstrumentSprite = m_sprite;
        }
    }

    /// <summary>
    /// 供spine动画调用设置播放的声音
    /// </summary>
    /// <param name="abName">AB包名</param>
    /// <param name="aseetName">资源名</param>
    public void SetAudioSource(string abName, string aseetName)
    {
        mAudioClip = AssetBundlesManager.Instance.GetAsset<AudioClip>(abName, aseetName);
        // Each call replaces the current clip and restarts playback at once.
        mAudioSource.clip = mAudioClip;
        mAudioSource.Play();
    }
    /// <summary>
    /// 显示乐器
    /// </summary>
    public void ShowInstrument()
    {
        mInstrumentMouse.ShowInstrument();
    }
    #endregion
}
