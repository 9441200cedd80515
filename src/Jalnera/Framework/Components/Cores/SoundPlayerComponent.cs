/*
 * Plays one clip on a pooled AudioSource and returns itself to the GameObjectPoolManager under one
 * fixed key when the clip ends or is stopped. One-shot clips register PlayOverCallBack with
 * GameUpdater, which adds up frame time until the clip length plus a tenth of a second has passed,
 * then fires the caller's completion action once and pools the player. Looping and background
 * clips skip that timer and end only through StopSoundClip, which either stops at once or fades
 * the volume to zero first. OnDisable broadcasts this object's ID and clears the playback state
 * for the next use.
 */
namespace Jalnera.Framework.Components.Cores{
    using System;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    using Jalnera.Framework;
    using DG.Tweening.Core;
    using DG.Tweening.Plugins.Options;
    using Jalnera.Framework.Cores;
    using Jalnera.Framework.Cores.Notices;
    using Jalnera.Framework.Loaders;
    using Jalnera.Framework.Managers;
    using Jalnera.Framework.ObjectPool;
    using Jalnera.Framework.Tools;
    public class SoundPlayerComponent : MonoBehaviour{
        #pragma warning disable 0649
        [SerializeField]
        private AudioSource m_Player;
        #pragma warning restore 0649
        
        private const int comPOolHash = -7000;
        private float mPlayTime;
        /// <summary>
        /// Clip length plus 0.1 s, which is the time PlayOverCallBack must accumulate before the
        /// clip counts as finished.
        /// </summary>
        private float mCurrentClipLength;
        private Action mPlayComplete;
        private Tweener stopClipTween;
        
        public int ID {get;private set;}
        public string SoundName{get;private set;} = string.Empty;
        public bool IsLoop{get;private set;}
        public bool IsBgSound{get;private set;}
        
        /// <summary>
        /// True while no one-shot timer is registered; StopClip reads it to decide whether
        /// PlayOverCallBack still has to be removed from the updater.
        /// </summary>
        private bool mIsPlayOver = true;
        public GameObjectPoolManager Pools{
            get{
                return Singletons<GameObjectPoolManager>.Instance;
            }
        }
        
        public GameUpdater Updater{
            get{
                return Singletons<GameUpdater>.Instance;
            }
        }
        
        //awake
        
        private void Awake(){
            // The instance ID is unique among live objects, and it is the value sent in the
            // removal notice from OnDisable.
            this.ID = this.gameObject.GetInstanceID();
        }
        private void OnDestroy(){
            // StopClip still needs the AudioSource, so it has to run before the source is
            // destroyed below.
            this.StopClip();
            this.Updater.Remove(this.PlayOverCallBack, string.Empty);
            Destroy(this.m_Player);
            this.m_Player = null;
        }
        
        #region soundplayer
        
        private void StopClip(){
            this.mPlayComplete = null;
            this.m_Player.Stop();
            // A fade from StopSoundClip leaves the volume at zero, so restoring it keeps the
            // pooled player audible when it is reused.
            this.m_Player.volume = 1f;
            this.m_Player.clip = null;
            if(this.stopClipTween != null){
                this.stopClipTween.Kill();
            }
            this.stopClipTween = null;
            bool isBConLoop = this.IsBgSound || this.IsLoop;
            // Loop and background clips never registered the timer, so only an unfinished one-shot
            // clip needs removing.
            if(!this.mIsPlayOver && !isBConLoop){
                this.mIsPlayOver = true;
                this.Updater.Remove(this.PlayOverCallBack, string.Empty);
            }
            this.Pools.ToPool<SoundPlayerComponent>(comPOolHash, this, null, false);
        }
        
        public void PlaySoundClip(float volum, ISoundNotice soundPlayerInfo, ref AudioClip clip){
            this.mPlayTime = 0f;
            this.mIsPlayOver = false;
            this.IsLoop = soundPlayerInfo.IsLoop;
            this.IsBgSound = soundPlayerInfo.IsBGM;
            this.mPlayComplete = soundPlayerInfo.Callback;
            // With a null clip, the previous clip, name and length stay in place.
            if (clip != null){
                this.SoundName = clip.name;
                this.mCurrentClipLength = clip.length + 0.1f;
                this.m_Player.clip = clip;
            }
            this.m_Player.volume = volum;
            if(this.IsBgSound){
                this.m_Player.loop = true;
            }
            else{
                this.m_Player.loop = this.IsLoop;
            }
            if (this.IsBgSound || this.IsLoop){
                this.m_Player.Play();
            }else{
                this.m_Player.Play();
                this.Updater.Add(this.PlayOverCallBack, string.Empty);
            }
        }
        //paly over callback......
        
        private void PlayOverCallBack(int dTime){
            // dTime is not used, and elapsed time comes from Time.deltaTime. For example, a 2.5 s
            // clip gives a 2.6 s target, which is reached after about 156 frames at 60 fps.
            this.mPlayTime += Time.deltaTime;
            if (this.mPlayTime >= this.mCurrentClipLength){
                this.Updater.Remove(this.PlayOverCallBack, string.Empty);
                this.mPlayTime = 0f;
                if (this.mPlayComplete != null){
                    // The action is cleared after the call, so it runs once per PlaySoundClip.
                    mPlayComplete();
                    mPlayComplete = null;
                }
                this.mIsPlayOver = true;
                this.Pools.ToPool<SoundPlayerComponent>(comPOolHash, this, null, false);
            }
        }
        //stop Soundplay component 
        public void StopSoundClip(bool isLeap = false, float fadeTime = 1f){
            if(this.m_Player == null){
                return;
            }

            if(isLeap){
                // The timer is dropped and the clip is marked over before the fade starts, so the
                // completion action cannot fire during the fade; StopClip then clears it.
                this.Updater.Remove(this.PlayOverCallBack, string.Empty);
                this.mIsPlayOver = true;
                TweenerCore<float, float, FloatOptions> stopSoundTween = this.m_Player.DOFade(0f, fadeTime);
                this.stopClipTween = stopSoundTween.OnComplete(StopClip);
            }else{
                this.StopClip();
            }
        }        
        
        public void SetPlayerVolume(float volume = 1f){
            this.m_Player.volume = Mathf.Clamp01(volume);
        }
        #endregion
        
        private void OnDisable(){
            // A notice is borrowed from its pool, sent with this ID, then returned.
            CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From(null);
            notice.Call(Consts.NOTICE_REMOVE_SOUND, this.ID);
            Pooling<CommonValueNotice<int>>.To(notice, null);
            this.mPlayTime = 0f;
            this.mCurrentClipLength = 0f;
            this.m_Player.clip = null;
            this.m_Player.loop = false;
            this.SoundName = string.Empty;
            this.IsBgSound = false;
            this.IsLoop = false;
        }
    }
}
