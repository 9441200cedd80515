/*
 * Command that caches audio clips by name and plays, stops and tracks them, driven either by
 * Execute subcommands or by the play and remove notices registered in InitCommand and dropped in
 * Purge. A play request looks in the clip cache, falls back to Resources under the notice's
 * ResourcePath, then retries. Each play takes a player from the GameObject pool. BGM and looping
 * players are kept by sound name, other players by player ID, and Notify pushes music or sound
 * volume changes onto those two maps. Requests with a positive Interval pass through a per-name
 * SoundIntervalItem, which decides whether a repeat plays or its player goes back to the pool.
 */
using UnityEngine;
using System.IO;
using System;

namespace Jalnera.Framework.Cores.Commands
{
    using ObjectPool;
    using Components.Cores;
    using Interfaces;
    using Managers;
    using Notices;
    using Tools;

    public class SoundCommand : Command, IObserver
    {
        /// <summary>
        /// Non-BGM, non-looping players keyed by player ID; an entry leaves when the remove-sound
        /// notice carries that ID.
        /// </summary>
        private KeyValueList<int, SoundPlayerComponent> mCurrentSoundPlayers = new KeyValueList<int, SoundPlayerComponent>();
        /// <summary>
        /// Clip cache keyed by AudioClip.name when filled by SetSoundList, or by the requested
        /// sound name when a clip is loaded from Resources.
        /// </summary>
        private KeyValueList<string, AudioClip> mSoundsMap = new KeyValueList<string, AudioClip>();
        /// <summary>
        /// BGM and looping players keyed by sound name; a name keeps the first player registered
        /// for it until that entry is removed.
        /// </summary>
        private KeyValueList<string, SoundPlayerComponent> mBGMSoundPlayers = new KeyValueList<string, SoundPlayerComponent>();

        [SerializeField, Range(0f, 1f)]
        private float m_MusicVolum = 1f;//背景音乐的音量大小

        [SerializeField, Range(0f, 1f)]
        private float m_SoundVolum = 1f;

        [UnityEngine.SerializeField]
        private string m_CurrentBGM = string.Empty;

        public const int SUB_SET_SOUND_LIST = 0;
        public const int SUB_REMOVE_SOUND_LIST = 1;
        public const int SUB_PLAY_SOUND = 2;
        public const int SUB_STOP_SOUND = 3;
        public const int SUB_ADD_TO_PROXY = 4;
        public const int SUB_GET_AUDIO_TIMELENGTH = 5;
        public const int SUB_STOP_CURRENT_BGM = 6;
        public const int SUB_STOP_ALL_SOUND = 7;

        [SerializeField]
        private SoundPlayerComponent m_SoundPrefab;

        /// <summary>
        /// Together with mSoundPlayerTemp this is scratch state: PlaySound sets it, the Check
        /// helpers read it, and a successful play clears it before returning.
        /// </summary>
        private AudioClip mAudioClipTemp;

        private GameObjectPoolManager mAudioPool;
        private SoundPlayerComponent mSoundPlayerTemp;
        private SoundIntervalItem mIntervalMgrItemTemp;

        /// <summary>
        /// Created lazily in CheckSoundIntervals, with one entry per sound name; entries are
        /// dropped only by Purge's reclaim.
        /// </summary>
        private KeyValueList<string, SoundIntervalItem> mSoundIntervals;
        #region 从池子得到
        SoundPlayerComponent GetSoundPlayerInstance()
        {
            // Takes an instance of the serialized prefab from the POOL_ASSET_SOUND pool and
            // activates it before returning it.
            var obj = mAudioPool.FromComponentPool(CoreConsts.POOL_ASSET_SOUND,
                ref m_SoundPrefab, null, true);
            obj.gameObject.SetActive(true);
            return obj;
        }

        #endregion

        #region Command Conmmand/浅析声音管理代码
        public override int Name
        {
            get { return CoreConsts.COMMAND_SOUND; }

        }

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
            mAudioPool = Singletons<GameObjectPoolManager>.Instance;
            NoticeManagerExtensions.AddNotice(CoreConsts.FNOTICE_PLAY_SOUND, OnPlaySound);
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_REMOVE_SOUND, OnSoundPlayOver);
        }

        void OnSoundPlayOver(ref INotice param)
        {
            // The notice's value is the player ID used as the key in mCurrentSoundPlayers; once
            // that entry is removed, the notice goes back to its own pool.
            var notice = param as CommonValueNotice<int>;
            mCurrentSoundPlayers.Remove(notice.Value);
            Pooling<CommonValueNotice<int>>.To(notice, null);
        }

        void OnPlaySound(ref INotice param)
        {
            var notice = param as SoundNotice;
            PlaySound(ref notice);
        }

        protected override void Purge()
        {
            base.Purge();
            NoticeManagerExtensions.RemoveNotice(CoreConsts.FNOTICE_PLAY_SOUND, OnPlaySound);
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_REMOVE_SOUND, OnSoundPlayOver);
            mAudioPool = null;

            Utils.Reclaim<string, AudioClip>(ref mSoundsMap, true, false);
            Utils.Reclaim<string, SoundIntervalItem>(ref mSoundIntervals, true, false);
        }

        /// <summary>
        /// param is cast to SoundNotice once. SUB_ADD_TO_PROXY instead casts it to a proxy notice
        /// and registers this command with that proxy. Unknown subcommands simply return.
        /// </summary>
        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            var notice = param as SoundNotice;
            switch (param.SubCommand)
            {
                default: return;
                case SUB_PLAY_SOUND: PlaySound(ref notice); break;
                case SUB_SET_SOUND_LIST:
                    SetSoundList(ref notice);
                    break;
                case SUB_REMOVE_SOUND_LIST:
                    RemoveSoundFromList(ref notice);
                    break;
                case SUB_STOP_SOUND: StopSound(ref notice); break;
                case SUB_ADD_TO_PROXY:
                    (param as CommonValueNotice<IProxy>).Value.Register(this);
                    break;
                case SUB_GET_AUDIO_TIMELENGTH:
                    GetAudioLength(ref notice);
                    break;
                case SUB_STOP_CURRENT_BGM:
                    StopCurrentBGM();
                    break;
                case SUB_STOP_ALL_SOUND:
                    StopAllSound();
                    break;
            }
        }

        private void SetSoundList(ref SoundNotice param)
        {
            var clips = param.AudioClips;
            var count = clips.Count;
            for (int i = 0; i < count; i++)
            {
                if (clips[i] == null)
                    continue;
                // A clip whose name is already present replaces the old one, so the last clip with
                // a given name wins.
                if (!mSoundsMap.IsContainsKey(clips[i].name))
                {
                    mSoundsMap.Put(clips[i].name, clips[i]);
                }
                else//如果相同的key替换key的值
                {
                    mSoundsMap[clips[i].name] = clips[i];
                }
            }
        }

        private void RemoveSoundFromList(ref SoundNotice param)
        {
            var clips = param.AudioClips;
            var count = clips.Count;
            for (int i = 0; i < count; i++)
            {
                var clip = clips[i];
                if (clip == null) continue;
                var clipName = clip.name;
                // Only the cached clip is dropped; no player is stopped here.
                mSoundsMap.Remove(clipName);
            }
        }

        private void StopCurrentBGM()
        {
            if (!string.IsNullOrEmpty(m_CurrentBGM) &&
                mBGMSoundPlayers.IsContainsKey(m_CurrentBGM))
            {
                // m_CurrentBGM is set by PlaySound for BGM requests and is not cleared here, so a
                // later call targets the same name again.
                mBGMSoundPlayers.GetValue(m_CurrentBGM, true).StopSoundClip(true, 1f);                
            }
        }

        public void GetAudioLength(ref SoundNotice param)
        {
            if (string.IsNullOrEmpty(param.SoundName) ||
                    !mSoundsMap.IsContainsKey(param.SoundName))
            {
                // -1 marks an empty name or an uncached clip; unlike PlaySound, this method does
                // not fall back to Resources. Otherwise the result is AudioClip.length, in
                // seconds.
                param.SoundLength = -1;
                return;
            }
            param.SoundLength = mSoundsMap[param.SoundName].length;
        }

        #region 判断是否是背景音乐
        void CheckSoundPlayType(ref SoundNotice notice)
        {
            // Looping non-BGM sounds are also keyed by name here. If the name is already present,
            // the old player stays registered and the new player is tracked in neither map; the
            // volume is set from the notice in both branches.
            if (notice.IsBGM || notice.IsLoop)
            {
                var name = notice.SoundName;
                //如果池子中我们没有这个类型的对象，我们就加到池子中
                if (!mBGMSoundPlayers.IsContainsKey(name))
                {
                    mBGMSoundPlayers[name] = mSoundPlayerTemp;
                }
                mSoundPlayerTemp.SetPlayerVolume(notice.Volume);
            }
            else
            {
                mCurrentSoundPlayers.Put(mSoundPlayerTemp.ID, mSoundPlayerTemp);
                mSoundPlayerTemp.SetPlayerVolume(notice.Volume);
            }
        }
        #endregion
        #region 智能管理声音的播放        
        void CheckSoundIntervals(ref SoundNotice notice)
        {
            if (mSoundIntervals == null)
                mSoundIntervals = new KeyValueList<string, SoundIntervalItem>();
            // The volume depends only on IsBGM, so a looping non-BGM sound uses the sound volume.
            var soundVolum = GetSoundVolum(notice.IsBGM);
            var key = notice.SoundName;
            // The first request for a name plays at once and creates its interval item, using that
            // request's Interval; later requests for the name go to CheckSoundCanStop.
            if (!mSoundIntervals.IsContainsKey(key))
            {
                mSoundPlayerTemp.PlaySoundClip(soundVolum, notice, ref mAudioClipTemp);
                mIntervalMgrItemTemp = new SoundIntervalItem(notice.Interval);
                mSoundIntervals.Put(key, mIntervalMgrItemTemp);
            }
            else
            {
                mIntervalMgrItemTemp = mSoundIntervals[key];
                CheckSoundCanStop(soundVolum, ref notice);
            }
            mIntervalMgrItemTemp = null;
        }

        /// <summary>
        /// 在间隔时间到上次播放的声音一样时，中断了上次播放的声音，播放这次的声音；
        /// 在间隔时间超过上次播放的声音，继续播放原来的声音，把本次播放的声音回收池子
        /// </summary>
        void CheckSoundCanStop(float soundVolum, ref SoundNotice notice)
        {
            // IsPlay is true only after the item's timer has fired since the last play. In that
            // case this request plays and clearing IsPlay restarts the timer; otherwise the new
            // player is returned to the pool without playing.
            if (mIntervalMgrItemTemp.IsPlay)
            {
                mSoundPlayerTemp.PlaySoundClip(soundVolum, notice, ref mAudioClipTemp);
                mIntervalMgrItemTemp.IsPlay = false;
            }
            else
            {
                //回收池子
                if (notice.IsBGM || notice.IsLoop)
                {
                    // The name entry is dropped only if it points at the very player being pooled,
                    // so an earlier registered player stays in the map.
                    if (mBGMSoundPlayers[notice.SoundName] == mSoundPlayerTemp)
                        mBGMSoundPlayers.Remove(notice.SoundName);
                }
                mAudioPool.ToPool(CoreConsts.POOL_ASSET_SOUND, mSoundPlayerTemp, null, false);
            }
        }
        #endregion
        #region 播放声音
        /// <summary>
        /// 播放声音
        /// </summary>
        private void PlaySound(ref SoundNotice param)
        {
            bool isBGM = param.IsBGM;
            string soundName = param.SoundName;
            // The name is recorded before the clip is known to exist, so it is set even when
            // playback fails.
            if (isBGM)
            {
                m_CurrentBGM = soundName;
            }
            // The loop runs at most twice: a cache miss loads the clip from Resources, caches it
            // under soundName and retries, which then hits; a failed load logs, runs the callback
            // and breaks.
            while (true)
            {
                //从池子得到
                if (HasSound(ref soundName))
                {
                    mSoundPlayerTemp = GetSoundPlayerInstance();
                    mAudioClipTemp = mSoundsMap[soundName];
                    //判断是否是选择播放和循环播放的bgsound
                    CheckSoundPlayType(ref param);
                    //是否播放重复的声音
                    if (param.Interval > 0f)
                    {
                        CheckSoundIntervals(ref param);
                    }
                    else
                    {
                        //得到合适的声音大小
                        var soundVolum = GetSoundVolum(isBGM);
                        mSoundPlayerTemp.PlaySoundClip(soundVolum, param, ref mAudioClipTemp);
                    }
                    mSoundPlayerTemp = null;
                    mAudioClipTemp = null;
                    return;
                }
                //从速动资源中加载
                var clip = LoadFromResources(param.ResourcePath, soundName);
                if (clip != null)
                {
                    mSoundsMap.Put(soundName, clip);
                    continue;
                }
                //第二遍如果还是空的话中断直接return
                Debug.Log(@"%%%%%%%%%%%%%%%%%%%%%%");
                Debug.Log("当前声音为空 ： " + soundName);
                // Here the callback runs only on failure; on success the notice is handed to
                // PlaySoundClip.
                param.Callback?.Invoke();
                break;
            }
        }

        private AudioClip LoadFromResources(string path, string clipName)
        {
            // An empty path or name yields null, which ends PlaySound through its failure branch;
            // otherwise the path is Path.Combine of the two.
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(clipName))
            {
                return null;
            }
            return Resources.Load<AudioClip>(Path.Combine(path, clipName));
        }
        #endregion

        #region 停止声音
        private void StopBGSound(ref SoundNotice param)
        {
            string soundName = param.SoundName;
            //没有声音的话，就停止正在播放的
            if (string.IsNullOrEmpty(soundName))
            {
                // With no name given, the last key in the BGM map is chosen; with keys "menu" then
                // "battle", "battle" is stopped.
                int count = mBGMSoundPlayers.Size;
                if (count >= 1)
                {
                    soundName = mBGMSoundPlayers.Keys[count - 1];
                }
            }
            //存在这个背景音乐的话，停止播放
            if (mBGMSoundPlayers.IsContainsKey(soundName))
            {
                mBGMSoundPlayers.GetValue(soundName, true).StopSoundClip(param.IsLeapFade, param.FadeTime);
            }
        }


        private void StopNormalSound(ref SoundNotice param)
        {
            string soundName = param.SoundName;
            SoundPlayerComponent player;
            // A name found in the BGM/loop map is stopped through that map with false and 1f,
            // ignoring the notice's fade settings, and the normal players are not searched.
            if (mBGMSoundPlayers.IsContainsKey(soundName))
            {
                player = mBGMSoundPlayers.GetValue(soundName, true);
                player.StopSoundClip(false , 1f);
                return;
            }
            var playerList = mCurrentSoundPlayers.Values;
            for (int i = 0; i < playerList.Count; i++)
            {
                player = playerList[i];
                if (player.SoundName == soundName && !player.IsBgSound )
                {
                    player.StopSoundClip(param.IsLeapFade, param.FadeTime);
                    i--;
                }
            }
        }

        private void StopSound(ref SoundNotice param)
        {
            if (param.IsBGM)
            {
                StopBGSound(ref param);
                return;
            }
            StopNormalSound(ref param);
        }
        #endregion
        #region 通知声音设置改变的方法
        /// <summary>
        /// Generic over the key type so that both player maps can share it; every stored player
        /// receives the new volume.
        /// </summary>
        private void UpdateAllMusicVolum<T>(float volum, ref KeyValueList<T, SoundPlayerComponent> map)
        {
            var count = map.Size;
            for (int i = 0; i < count; i++)
            {
                map.GetValueByIndex(i, false).SetPlayerVolume(volum);
            }
        }

        public void Notify(INotice body = null)
        {
            // Music changes go to the BGM/loop map and sound changes to the normal map; any other
            // type is ignored. Players created later take their volume through GetSoundVolum.
            var notice = body as IApplicationSettingNotice;
            switch (notice.SoundType)
            {
                case AudioSourceType.Music:
                    m_MusicVolum = notice.MusicVol;
                    UpdateAllMusicVolum(m_MusicVolum, ref mBGMSoundPlayers);
                    break;
                case AudioSourceType.Sound:
                    m_SoundVolum = notice.SoundVol;
                    UpdateAllMusicVolum(m_SoundVolum, ref mCurrentSoundPlayers);
                    break;
                default: break;
            }
        } 
        #endregion

        /// <summary>
        /// Only normal players are stopped; players held in mBGMSoundPlayers are left alone.
        /// </summary>
        private void StopAllSound()
        {
            if (mCurrentSoundPlayers != null)
            {
                var count = mCurrentSoundPlayers.Size;
                for (int i = 0; i < count; i++)
                {
                    var key = mCurrentSoundPlayers.Keys[i];
                    if (mCurrentSoundPlayers[key] != null)
                    {
                        mCurrentSoundPlayers[key].StopSoundClip(false, 1f);
                    }
                }
            }
        }
        #endregion
        #region Misc Function
        private float GetSoundVolum(bool isBGM)
        {
            return isBGM ? m_MusicVolum : m_SoundVolum;
        }

        /// <summary>
        /// 用来判断当前AudioClip是否已经被加载过；
        /// </summary>
        private bool HasSound(ref string soundName)
        {
            // Null or empty names never count as cached, so PlaySound moves on to
            // LoadFromResources, which returns null for them.
            return !string.IsNullOrEmpty(soundName) && mSoundsMap.IsContainsKey(soundName);
        }
        #endregion
    }

    #region 管理间隔声音的播放
    /// <summary>
    /// Flag that the item's FramesTimer sets to true once the interval has elapsed; setting IsPlay
    /// to false re-arms the timer.
    /// </summary>
    public class SoundIntervalItem
    {

        private bool mIsPlay;
        private FramesTimer m_FramesTimer;
        /// <param name="intervalTime">间隔时间</param>
        public SoundIntervalItem(float intervalTime)
        {
            // In the constructor mIsPlay is false and m_FramesTimer is null, so a positive
            // interval always starts a new timer. A zero or negative interval creates no timer.
            if (intervalTime > 0f && !mIsPlay)
            {
                if (m_FramesTimer == null)
                {
                    m_FramesTimer = new FramesTimer(intervalTime, 1, 
                        false);
                    m_FramesTimer.Start(SetIsPlay, null, 1f);
                    return;
                }
                m_FramesTimer.ResetTimer(true, SetIsPlay, null, 1f);
            }
        }

        private void SetIsPlay()
        {
            mIsPlay = true;
        }

        public bool IsPlay
        {
            set
            {
                mIsPlay = value;
                // The timer is re-armed only when the flag is cleared; without a timer, a cleared
                // flag stays false.
                if (!mIsPlay && m_FramesTimer != null)
                {
                    m_FramesTimer.ResetTimer(true, SetIsPlay, null, 1f);
                }
            }
            get { return mIsPlay; }
        }
    }

    #endregion
}
