// Stand-in for AVPro Video's RenderHeads.Media.AVProVideo.MediaPlayerEvent and ErrorCode (AVPro Video is
// not on this machine): the event a MediaPlayer reports its state changes through.
using UnityEngine.Events;

namespace RenderHeads.Media.AVProVideo
{
    [System.Serializable]
    public class MediaPlayerEvent : UnityEvent<MediaPlayer, MediaPlayerEvent.EventType, ErrorCode>
    {
        public enum EventType
        {
            MetaDataReady,
            ReadyToPlay,
            Started,
            FirstFrameReady,
            FinishedPlaying,
            Closing,
            Error
        }

        public bool HasListeners()
        {
            return Calls(typeof(UnityAction<MediaPlayer, EventType, ErrorCode>)).Length > 0;
        }
    }

    public enum ErrorCode
    {
        None = 0,
        LoadFailed = 100
    }
}
