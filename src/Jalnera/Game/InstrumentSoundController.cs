/*
 * Keeps two lists of audio sources, background and instrument, fed by InstrumentSongNotice, and
 * sets their volumes as groups. With IsChangedSound, every registered source drops to 0.1 at once
 * and three seconds later returns to 0.5 for background and 1 for instruments. The tween-driven
 * ReduceSound chain fades through the same levels instead of setting them directly. The levels are
 * plain fields shared by every step, so changing one changes each step that uses it.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class InstrumentSoundController : IDispose
    {
        private AudioSource mAudionSource;
        private float mReduceTime = 0.5f;
        private float mLargerTime = 0.5f;
        private float mReduceVolume = 0.1f;
        private float mLargerBgVolume = 0.5f;
        private float mLargerInsVolume = 1f;
        private List<AudioSource> mInstrumentAudioSources = new List<AudioSource>();
        private List<AudioSource> mBgAudioSources = new List<AudioSource>();
        private float fastTime = 2;
        public InstrumentSoundController()
        {
        }

        public void Dispose()
        {
            this.mInstrumentAudioSources.Clear();
        }
        /// <summary>
        /// Ducking is applied before the incoming source is registered, so that source is not
        /// lowered by its own notice.
        /// </summary>
        private void AddInstrumentAudioSource(ref INotice param)
        {
            var notice = param as InstrumentSongNotice;
            mAudionSource = notice.audioSource;
            if (notice.IsChangedSound)
            {
                ReduceSoundTest();
                // The 3-second scale to Vector3.one on the first background source's transform
                // serves only as a timer for restoring volumes. At least one background source
                // must therefore already be registered.
                mBgAudioSources[0].transform.DOScale(Vector3.one, 3).OnComplete(LargerSoundTest);
            }

            // Only the instrument list is checked for an existing entry before a source is added
            // to either list.
            if (!mInstrumentAudioSources.Contains(mAudionSource))
            {
                if (notice.IsBg)
                {
                    mBgAudioSources.Add(mAudionSource);
                }
                else
                {
                    mInstrumentAudioSources.Add(mAudionSource);
                }
            }
        }

        /// <summary>
        /// Leaves both lists as they are and only restores the steady volumes on every registered
        /// source.
        /// </summary>
        private void RemoveInstrumentAudioSource(ref INotice param)
        {
            LargerSoundTest();
        }

        /// <summary>
        /// Fades background sources, then instrument sources, to mReduceVolume over mReduceTime.
        /// The last instrument fade continues the chain into fastSound, so with no instrument
        /// sources the chain stops after the fade down.
        /// </summary>
        private void ReduceSound()
        {
            int count = this.mBgAudioSources.Count;
            ReduceBGSound(count);
            count = this.mInstrumentAudioSources.Count;
            ReduceInstrumentSound(count);
        }

        private void ReduceBGSound(int max)
        {
            for (int i = 0; i < max; i++)
            {
                var audioSource = this.mBgAudioSources[i];
                audioSource.DOFade(mReduceVolume, mReduceTime);
            }
        }

        private void ReduceInstrumentSound(int max)
        {
            for (int i = 0; i < max; i++)
            {
                var audioSource = this.mInstrumentAudioSources[i];
                // Only the final source's tween gets the completion callback, so the next step
                // runs once per pass rather than once per source.
                switch (i + 1 == max)
                {
                    case true:
                        audioSource.DOFade(mReduceVolume, mReduceTime).OnComplete(fastSound);
                        break;
                    default:
                        audioSource.DOFade(mReduceVolume, mReduceTime);
                        break;
                }
            }
        }

        /// <summary>
        /// Fades over fastTime (2 s) and again hooks the next step, LargerSound, to the last
        /// instrument source only.
        /// </summary>
        private void fastSound()
        {
            int count = this.mInstrumentAudioSources.Count;
            for (int i = 0; i < count; i++)
            {
                var audioSource = this.mInstrumentAudioSources[i];
                audioSource.DOFade(mLargerBgVolume, fastTime);
            }
            count = this.mInstrumentAudioSources.Count;
            for (int i = 0; i < count; i++)
            {
                var audioSource = this.mInstrumentAudioSources[i];
                switch (i + 1 == count)
                {
                    case true:
                        audioSource.DOFade(mReduceVolume, fastTime).OnComplete(LargerSound);
                        break;
                    default:
                        audioSource.DOFade(mReduceVolume, fastTime);
                        break;
                }
            }
        }

        /// <summary>
        /// Fades background sources to 0.5 and instrument sources to 1 over mLargerTime (0.5 s).
        /// These are the same levels that LargerSoundTest sets instantly.
        /// </summary>
        private void LargerSound()
        {
            int count = this.mBgAudioSources.Count;
            for (int i = 0; i < count; i++)
            {
                var audioSource = this.mBgAudioSources[i];
                audioSource.DOFade(mLargerBgVolume, mLargerTime);
            }

            count = this.mInstrumentAudioSources.Count;
            for (int i = 0; i < count; i++)
            {
                var audioSource = this.mInstrumentAudioSources[i];
                audioSource.DOFade(mLargerInsVolume, mLargerTime);
            }
        }

        /// <summary>
        /// Instant counterpart of the fade down: it assigns mReduceVolume directly, with no tween.
        /// </summary>
        private void ReduceSoundTest()
        {
            int count = this.mBgAudioSources.Count;
            for (int i = 0; i < count; i++)
            {
                var audioSource = this.mBgAudioSources[i];
                audioSource.volume = mReduceVolume;
            }

            count = this.mInstrumentAudioSources.Count;
            for (int i = 0; i < count; i++)
            {
                var audioSource = this.mInstrumentAudioSources[i];
                audioSource.volume = mReduceVolume;
            }
        }

        private void LargerSoundTest()
        {
            int count = this.mBgAudioSources.Count;
            for (int i = 0; i < count; i++)
            {
                var audioSource = this.mBgAudioSources[i];
                audioSource.volume = mLargerBgVolume;
            }

            count = this.mInstrumentAudioSources.Count;
            for (int i = 0; i < count; i++)
            {
                var audioSource = this.mInstrumentAudioSources[i];
                audioSource.volume = mLargerInsVolume;
            }
        }
    }
}
