/*
 * Plays feature shots from notices. A FeatureShotNotice picks an index; the object at that index
 * in FeatureShots appears after one second and disappears two seconds later. Each index shown is
 * recorded once, and GetIsSendNotice returns true when the record holds as many entries as there
 * are shots.
 */
using System;
using Jalnera.Framework.Interfaces;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class FeatureShotPage : MonoBehaviour
    {
        public GameObject[] FeatureShots;
        private List<int> mOpenFeatureShots;
        /// <summary>
        /// ShowShot and ShotComplete read this field after their delays instead of capturing it, so
        /// the index from the latest notice is the one they use.
        /// </summary>
        private int index;
        void Awake()
        {
            this.mOpenFeatureShots = new List<int>();
        }

        public void Pruge()
        {
        }
        void Start()
        {
        }

        private void PlayFeatureShots(ref INotice param)
        {
            var notice = param as FeatureShotNotice;
            this.index = notice.FeatureShotId;
            StartCoroutine(this.wait(1f, this.ShowShot));
        }

        private void ShowShot()
        {
            this.FeatureShots[this.index].SetActive(true);
            this.AddOpenFeatureShot(this.index);
            StartCoroutine(this.wait(2f, this.ShotComplete));
        }

        private void ShotComplete()
        {
            this.FeatureShots[this.index].SetActive(false);
        }

        private void AddOpenFeatureShot(int _index)
        {
            if (!this.mOpenFeatureShots.Contains(_index))
            {
                this.mOpenFeatureShots.Add(_index);
            }
        }


        private void RemoveOpenFeatureShot(ref INotice param)
        {
            var notice = param as FeatureShotNotice;
            // Removing an index that was never recorded leaves the list unchanged.
            if (this.mOpenFeatureShots.Contains(notice.FeatureShotId))
            {
                this.mOpenFeatureShots.Remove(notice.FeatureShotId);
            }
        }

        private bool GetIsSendNotice()
        {
            return this.mOpenFeatureShots.Count == FeatureShots.Length;
        }

        /// <summary>
        /// Coroutine that waits waitTime seconds of scaled time, then runs action if one was given.
        /// </summary>
        private IEnumerator wait(float waitTime, Action action = null)
        {
            yield return new WaitForSeconds(waitTime);
            if (action != null)
                action();
        }
    }
}
