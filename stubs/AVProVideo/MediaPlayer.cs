// Stand-in for AVPro Video's RenderHeads.Media.AVProVideo.MediaPlayer (AVPro Video is not on this
// machine): a video device that decodes nothing. Opening a file reads its length (and picture size) from
// the MP4 header when it is a local MP4, else takes DefaultLengthSeconds; a missing local file gives an
// Error event. Playback time runs on the frames' unscaled time x playback rate; the events
// (MetaDataReady, ReadyToPlay, Started, FirstFrameReady, FinishedPlaying, Closing, Error) fire from the
// frames, as the device would report them.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation
        {
            AbsolutePathOrURL,
            RelativeToProjectFolder,
            RelativeToStreamingAssetsFolder,
            RelativeToDataFolder,
            RelativeToPersistentDataFolder
        }

        public delegate void ProcessExtractedFrame(Texture2D extractedFrame);

        /// <summary>Length given to a video whose file cannot be read (a URL, or not an MP4).</summary>
        internal const float DefaultLengthSeconds = 10f;

        [SerializeField] FileLocation m_VideoLocation = FileLocation.RelativeToStreamingAssetsFolder;
        public string m_VideoPath = string.Empty;
        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;
        public bool m_Loop;
        public bool m_Muted;
        [SerializeField] MediaPlayerEvent m_events = new MediaPlayerEvent();

        readonly Device mDevice;
        readonly Queue<MediaPlayerEvent.EventType> mPending = new Queue<MediaPlayerEvent.EventType>();
        ErrorCode mPendingError;

        public MediaPlayer()
        {
            mDevice = new Device(this);
        }

        public MediaPlayerEvent Events { get { return m_events; } }
        public IMediaControl Control { get { return mDevice; } }
        public IMediaInfo Info { get { return mDevice; } }

        void Start()
        {
            if (m_AutoOpen && !mDevice.IsOpen && mPending.Count == 0 && !string.IsNullOrEmpty(m_VideoPath)) OpenVideoFromFile(m_VideoLocation, m_VideoPath, m_AutoStart);
        }

        /// <summary>Opens the video (closing any open one); it is ready from the next frame and plays then when autoPlay is set.</summary>
        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            m_VideoLocation = location;
            m_VideoPath = path;
            m_AutoStart = autoPlay;
            string full = FullPath(location, path);
            bool isUrl = full.Contains("://") && !full.StartsWith("file://");
            if (full.StartsWith("file://")) full = full.Substring(7);
            if (!isUrl && !File.Exists(full))
            {
                mPendingError = ErrorCode.LoadFailed;
                mPending.Enqueue(MediaPlayerEvent.EventType.Error);
                return false;
            }
            mDevice.Open(isUrl ? null : full);
            mDevice.SetLooping(m_Loop);
            mPending.Enqueue(MediaPlayerEvent.EventType.MetaDataReady);
            mPending.Enqueue(MediaPlayerEvent.EventType.ReadyToPlay);
            return true;
        }

        static string FullPath(FileLocation location, string path)
        {
            switch (location)
            {
                case FileLocation.RelativeToStreamingAssetsFolder: return Path.Combine(Application.streamingAssetsPath, path);
                case FileLocation.RelativeToDataFolder: return Path.Combine(Application.dataPath, path);
                case FileLocation.RelativeToPersistentDataFolder: return Path.Combine(Application.persistentDataPath, path);
                case FileLocation.RelativeToProjectFolder: return Path.Combine(Path.GetDirectoryName(Application.dataPath) ?? "", path);
                default: return path ?? "";
            }
        }

        /// <summary>Stops playback where it is; the video stays open.</summary>
        public void Stop()
        {
            mDevice.Pause();
        }

        public void CloseVideo()
        {
            mPending.Clear();
            if (!mDevice.IsOpen) return;
            mDevice.Close();
            Fire(MediaPlayerEvent.EventType.Closing, ErrorCode.None);
        }

        /// <summary>Hands the texture to the callback on a later frame (the stand-in decodes no picture into it).</summary>
        public void ExtractFrameAsync(Texture2D target, ProcessExtractedFrame callback, float timeSeconds = -1f,
            bool accurateSeek = true, int timeoutMs = 1000, int timeThresholdMs = 100)
        {
            StartCoroutine(Extract(target, callback));
        }

        IEnumerator Extract(Texture2D target, ProcessExtractedFrame callback)
        {
            yield return null;
            if (callback != null) callback(target);
        }

        void Update()
        {
            while (mPending.Count > 0)
            {
                var e = mPending.Dequeue();
                Fire(e, e == MediaPlayerEvent.EventType.Error ? mPendingError : ErrorCode.None);
                if (e == MediaPlayerEvent.EventType.ReadyToPlay && m_AutoStart) mDevice.Play();
            }
            mDevice.Tick(Time.unscaledDeltaTime);
        }

        internal void Fire(MediaPlayerEvent.EventType type, ErrorCode code)
        {
            m_events.Invoke(this, type, code);
        }

        /// <summary>The video device: time, rate, loop and mute of the open video.</summary>
        sealed class Device : IMediaControl, IMediaInfo
        {
            readonly MediaPlayer mOwner;
            float mLength, mTime, mRate = 1f;
            int mWidth, mHeight;
            bool mOpen, mPlaying, mLoop, mMuted, mStarted, mFinished;

            public Device(MediaPlayer owner) { mOwner = owner; }

            public bool IsOpen { get { return mOpen; } }

            public void Open(string file)
            {
                mOpen = true;
                mTime = 0f;
                mPlaying = mStarted = mFinished = false;
                mLength = DefaultLengthSeconds;
                mWidth = mHeight = 0;
                if (file != null)
                {
                    float seconds; int w, h;
                    if (Mp4Header.Read(file, out seconds, out w, out h)) { mLength = seconds; mWidth = w; mHeight = h; }
                }
            }

            public void Close()
            {
                mOpen = mPlaying = false;
                mTime = 0f;
            }

            public void Play()
            {
                if (!mOpen) return;
                if (mFinished) { mTime = 0f; mFinished = false; }
                mPlaying = true;
                if (!mStarted)
                {
                    mStarted = true;
                    mOwner.Fire(MediaPlayerEvent.EventType.Started, ErrorCode.None);
                    mOwner.Fire(MediaPlayerEvent.EventType.FirstFrameReady, ErrorCode.None);
                }
            }

            public void Pause() { mPlaying = false; }
            public void Rewind() { mTime = 0f; mFinished = false; }
            public void SetLooping(bool loop) { mLoop = loop; }
            public bool IsLooping() { return mLoop; }
            public bool IsPlaying() { return mPlaying; }
            public void SetPlaybackRate(float rate) { mRate = rate; }
            public float GetCurrentTimeMs() { return mTime * 1000f; }
            public void MuteAudio(bool mute) { mMuted = mute; }

            public float GetDurationMs() { return mOpen ? mLength * 1000f : 0f; }
            public int GetVideoWidth() { return mOpen ? mWidth : 0; }
            public int GetVideoHeight() { return mOpen ? mHeight : 0; }

            /// <summary>Moves the playing video on; at its end it loops or stops and reports FinishedPlaying.</summary>
            public void Tick(float dt)
            {
                if (!mOpen || !mPlaying) return;
                mTime += dt * mRate;
                if (mTime < mLength) return;
                if (mLoop && mLength > 0f)
                {
                    mTime %= mLength;
                    return;
                }
                mTime = mLength;
                mPlaying = false;
                mFinished = true;
                mOwner.Fire(MediaPlayerEvent.EventType.FinishedPlaying, ErrorCode.None);
            }
        }
    }

    public interface IMediaControl
    {
        void Play();
        void Pause();
        void Rewind();
        void SetLooping(bool loop);
        bool IsLooping();
        bool IsPlaying();
        void SetPlaybackRate(float rate);
        float GetCurrentTimeMs();
        void MuteAudio(bool mute);
    }

    public interface IMediaInfo
    {
        float GetDurationMs();
        int GetVideoWidth();
        int GetVideoHeight();
    }
}
