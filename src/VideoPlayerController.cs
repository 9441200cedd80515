/*
 * Wraps an AVPro MediaPlayer, plus an optional Unity VideoPlayer, for the game's video playback.
 * ChangeVideoClip opens a path and starts it through PlayVideo; Update reports progress as a 0–1
 * ratio through VideoPlaying; OnVideoEvent calls VideoPlayed once when playback finishes. On
 * finish, and when switching away from a looping clip that is playing, a frame is extracted into
 * the display's default texture, and only the newest extracted texture is kept. Playback is paused
 * when the app goes to the background and resumed if it had been playing.
 */
using System.Collections.Generic;
using UnityEngine;
using RenderHeads.Media.AVProVideo;
using UnityEngine.Video;
using UnityEngine.UI;
using Jalnera.Framework.Tools;
using UnityEngine.Events;

public class VideoPlayerController : MonoBehaviour
{
    public MediaPlayer m_MediaPlayer;
    public DisplayUGUI m_DisplayUGUI;

    public VideoPlayer m_Video;
    public RawImage videoRawImage;

    public bool IsLoop { get; set; }
    /// <summary>
    /// Reset to false by PlayVideo and set to true by StopVideo.
    /// </summary>
    public bool IsVideoPlayed { get; private set; }
    /// <summary>
    /// One-shot finish callback: OnVideoEvent clears it before calling it.
    /// </summary>
    public UnityAction VideoPlayed { get; set; }
    public UnityAction<float> VideoPlaying { get; set; }

    public AudioSource VideoAudioSource { get; private set; }

    private double mVideoTotalTime = 0;

    //是否开启播放
    public bool IsCanPlay { get; set; } = true;

    private Jalnera.Framework.Tools.FramesTimer mFramesTimer;

    //播放视频延迟相关
    private bool isReplay = false;

    /// <summary>
    /// Frames extracted for the display's default texture; Extracted trims it to the newest one.
    /// </summary>
    List<Texture2D> allFrameTextures;

    private void Awake()
    {
        
    }

    /// <summary>
    /// Stops playback, drops callbacks and disposes any pending delay timer, so no timer or finish
    /// callback runs on a destroyed object.
    /// </summary>
    private void OnDestroy()
    {
        StopVideo();

        m_MediaPlayer = null;
        VideoPlayed = null;
        VideoPlaying = null;
        VideoAudioSource = null;
        mFramesTimer?.Dispose();

    }

    public void InitVideo(bool _isAwakePlay = false, bool _isLoop = false)
    {

        if (m_MediaPlayer == null) return;

        // Adds the handler only while the event has no listeners at all, so repeated calls do not
        // add it twice.
        if (!m_MediaPlayer.Events.HasListeners())
        {
            m_MediaPlayer.Events.AddListener(OnVideoEvent);
        }


        // Auto-open is off, so a video is opened only through ChangeVideoClip.
        m_MediaPlayer.m_AutoOpen = false;
        m_MediaPlayer.m_AutoStart = _isAwakePlay;
        m_MediaPlayer.m_Loop = _isLoop;

     

    }

  

    public void PlayVideo()
    {
        // Does nothing while IsCanPlay is false or no path is set; this also holds when
        // OnApplicationPause tries to resume.
        if (m_MediaPlayer == null || !IsCanPlay)
            return;

        if (m_MediaPlayer.m_VideoPath == string.Empty)
            return;

        // Looping comes from IsLoop, not from the loop flag set in InitVideo.
        m_MediaPlayer.Control.SetLooping(IsLoop);

        UnityEngine.Debug.LogFormat("播放视频: [{0}]!!!", m_MediaPlayer.m_VideoPath);

        m_MediaPlayer.Control.Play();

        IsVideoPlayed = false;



        if (!m_MediaPlayer.Events.HasListeners())
        {
            m_MediaPlayer.Events.AddListener(OnVideoEvent);
        }

    }

    void StartPlay(VideoPlayer source)
    {

    }
    public void PauseVideo()
    {
        if (m_MediaPlayer == null) return;
        m_MediaPlayer.Control.Pause();
    }

    public void Replay()
    {
        if (m_MediaPlayer == null) return;

        m_MediaPlayer.Control.Rewind();
    }

    /// <summary>
    /// Builds a FramesTimer with the delay and 1 and starts it with the parameterless PauseVideo as
    /// the callback; the timer is kept in mFramesTimer, which OnDestroy disposes.
    /// </summary>
    public void PauseVideo(float _delay,bool _isReplay = true)
    {
        isReplay = _isReplay;

        mFramesTimer = new FramesTimer(_delay, 1);
        mFramesTimer.Start(PauseVideo);

    }

    public void CloseVideo()
    {
        if (m_MediaPlayer == null) return;

        m_MediaPlayer.CloseVideo();

        Debug.Log("CLOSE VIDEO");
    }

    public void StopVideo()
    {
        if (m_MediaPlayer == null) return;

        m_MediaPlayer.Stop();

        if (!IsVideoPlayed)
        {
            IsVideoPlayed = true;
        }
    }

    public void StopVideo(float _delay)
    {
        mFramesTimer = new FramesTimer(_delay, 1);
        mFramesTimer.Start(StopVideo);
    }
    public void ChangeVideoClip(VideoClip _clip, bool _isPlay = true)
    {
        if (m_Video == null) return;

        m_Video.source = VideoSource.VideoClip;
        m_Video.clip = _clip;
        if (_isPlay)
        {
            m_Video.Play();
        }
    }

    public void ChangeVideoClip(string _url, bool _isPlay = true)
    {

        if (m_MediaPlayer == null) return;

        // When a looping clip is playing, its current frame is saved as the default texture before
        // the new path is opened.
        if (m_MediaPlayer.Control != null && IsPlaying && m_MediaPlayer.Control.IsLooping())
        {
            UnityEngine.Debug.Log("待机切换");
            SetDefaultTexture();
        }
        UnityEngine.Debug.Log("ISPLAYING " + IsPlaying);
        m_MediaPlayer.m_VideoPath = _url;

        // Opens without autoplay; playback is started by DelayOneFramePlay through
        // GameUpdater.CallLater instead of in the same call as the open.
        m_MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, m_MediaPlayer.m_VideoPath,false);


        if (_isPlay)
        {

            Jalnera.Framework.Tools.Singletons<GameUpdater>.Instance.CallLater(DelayOneFramePlay);
        }
        else
        {
            m_MediaPlayer.Control.Pause();
        }
    }

    void DelayOneFramePlay(int i)
    {
        PlayVideo();
    }

    /// <summary>
    /// One-shot handler: it removes itself from prepareCompleted before it starts playback.
    /// </summary>
    void TestLoaded(VideoPlayer source)
    {
        source.prepareCompleted -= TestLoaded;
        PlayVideo();
    }

    private void Update()
    {
        if (m_MediaPlayer != null)
        {
            // Keys 1 and 3 set the playback rate to 1x and 2x.
            if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha1))
            {
                m_MediaPlayer.Control.SetPlaybackRate(1f);
            }
            if (UnityEngine.Input.GetKeyDown(KeyCode.Alpha3))
            {
                m_MediaPlayer.Control.SetPlaybackRate(2f);
            }
            // Skipped while the duration is 0 or unknown; for example, at 3000 ms of 12000 ms
            // VideoPlaying gets 0.25, and values are clamped to 0–1.
            if (m_MediaPlayer.Info != null && m_MediaPlayer.Info.GetDurationMs() > 0f)
            {
                float curMilliseconds = m_MediaPlayer.Control.GetCurrentTimeMs();
                float totalMilliseconds = m_MediaPlayer.Info.GetDurationMs();
                float timeRatio = Mathf.Clamp(curMilliseconds / totalMilliseconds, 0f, 1f);

                VideoPlaying?.Invoke(timeRatio);
            }
        }
    }

    public void OnVideoEvent(MediaPlayer mp, MediaPlayerEvent.EventType et, ErrorCode errorCode)
    {
        switch (et)
        {
            case MediaPlayerEvent.EventType.ReadyToPlay:
                break;
            case MediaPlayerEvent.EventType.Started:
                // A video that starts while the lesson is paused is paused at once.
                if (Jalnera.Framework.Tools.Singletons<Jalnera.Game.GameInstanceManager>.Instance.IsLessonPause)
                {
                    PauseVideo();
                }
                break;
            case MediaPlayerEvent.EventType.FirstFrameReady:
                break;
            case MediaPlayerEvent.EventType.FinishedPlaying:
                if (VideoPlayed != null)
                {
                    SetDefaultTexture();


                    // The callback is copied and the property cleared before the call, so it fires
                    // once and the handler can set a new callback for the next video.
                    var action = VideoPlayed;

                    VideoPlayed = null;

                    action.Invoke();
                }
                break;
        }
    }

    public void SetDefaultTexture()
    {
        if (m_MediaPlayer == null) return;

        UnityEngine.Debug.Log("保存视频当前帧截图");

        // Allocates an RGB24 texture at the video's size; the frame is filled in asynchronously
        // and delivered to Extracted.
        Texture2D tex = new Texture2D(m_MediaPlayer.Info.GetVideoWidth(), m_MediaPlayer.Info.GetVideoHeight(), TextureFormat.RGB24, false);
        var time = m_MediaPlayer.Info.GetDurationMs();
        m_MediaPlayer.ExtractFrameAsync(tex, Extracted, -1f, true, 1000, 100);
        
    }

    private void Extracted(Texture2D extractedFrame)
    {
        if (allFrameTextures == null)
            allFrameTextures = new List<Texture2D>();

        allFrameTextures.Add(extractedFrame);

        UnityEngine.Debug.Log("视频截图替换");

        m_DisplayUGUI._defaultTexture = extractedFrame;

        // When a second frame arrives, the list [A, B] becomes [B] and A is destroyed, so the
        // older default texture is freed.
        if (allFrameTextures != null && allFrameTextures.Count > 1)
        {
            var old = allFrameTextures[0];
            allFrameTextures.Remove(old);
            Destroy(old);
        }

    }

    /// <summary>
    /// Destroys every stored frame, including the one currently set as the display's default
    /// texture.
    /// </summary>
    public void CleanFrameTex()
    {

        if (allFrameTextures != null && allFrameTextures.Count > 0)
        {
            for (int i = 0, imax = allFrameTextures.Count; i < imax; i++)
            {
                Destroy(allFrameTextures[i]);
            }
            allFrameTextures.Clear();
        }
    }

    public RenderTexture TargetTexture
    {
        get {
            if (m_Video != null)
            {
                return m_Video.targetTexture;
            }
            else
            {
                return null;
            }
        }
        set
        {
            // The assignment is skipped unless both the VideoPlayer and the RawImage are set, so
            // the player and the image always receive the same texture.
            if(m_Video != null && videoRawImage != null)
            {
                m_Video.targetTexture = value;
                videoRawImage.texture = value;
            }
            
        }
    }

    public bool IsPrepared { get { return m_Video.isPrepared; } }

    public bool IsMute {
        get
        {
            // The getter reads the player's muted field, while the setter goes through
            // Control.MuteAudio.
            return m_MediaPlayer != null && m_MediaPlayer.m_Muted;
        }
        set
        {
            if (m_MediaPlayer != null && m_MediaPlayer.Control != null)
            {
                m_MediaPlayer.Control.MuteAudio(value);
            }
        }
    }

    public bool IsPlaying
    {
        get
        {
            return m_MediaPlayer != null && m_MediaPlayer.Control != null && m_MediaPlayer.Control.IsPlaying();
        }
    }

    //当游戏在后台挂起或者恢复工作时，通过调用OnApplicationPause来通知。
    private void OnApplicationPause(bool isPause)
    {
        //后台挂起
        if (isPause)
        {
            // Records whether a video was playing at the moment of suspension, so resuming
            // restarts only a video that had been running.
            isPlaying = IsPlaying;

            UnityEngine.Debug.Log(this.gameObject.name + " 视频是否在播放中 " + isPlaying);

            if (isPlaying)
            {
                PauseVideo();
            }

        }
        //恢复工作
        else
        {
            if (m_MediaPlayer == null || m_MediaPlayer.Control == null)
                return;

            if (isPlaying)
            {
                UnityEngine.Debug.Log(this.gameObject.name + " 视频继续播放 ");
                PlayVideo();
            }
        }
    }
    /// <summary>
    /// Playing state captured at suspension; the IsPlaying property gives the live state.
    /// </summary>
    private bool isPlaying = false;
}
