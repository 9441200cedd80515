/*
 * Holds the per-video playback state that the video system reads and updates each frame. That
 * state covers start, pause and complete flags, accumulated play time, cut-off and stay-time
 * settings, and a one-shot completion callback. Each instance creates its own GameObject, whose
 * instance ID serves as the component's ID, and the owning entity is attached afterwards through
 * SetEntitas. Dispose releases the component and clears this state.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;
using UnityEngine.Video;

namespace Jalnera.Applications.Containers
{
    public class VideoComponent : IEntitasComponent, Framework.Interfaces.IDispose
    {
        #region
        private GameObject mGameObject;
        /// <summary>
        /// The player reference is only read here; the new GameObject is named after
        /// EntitasComponentName, so every instance's object is called "VideoComponent".
        /// </summary>
        public VideoComponent(ref VideoPlayer player)
        {
            Player = player;
            mGameObject = new GameObject();
            mGameObject.name = EntitasComponentName;
        }
        public void Dispose() 
        {
            // Purge runs first so a subclass can clean up while the player, entity and callback
            // are still set.
            Purge();

            FinessECS.ReleaseComponent(this, false, false);
            Utils.Reclaim(ref mGameObject, true);

            Time = 0;
            StayTime = 0;
            CutOffTime = 0;
            IsPausing = false;
            IsStart = false;
            IsComplete = false;
            ApplyStayTime = false;
            Player = null;
            Entitas = null;
            OnComplete = null;
        }

        protected virtual void Purge()
        { 
        }

        public int GetInstanceID()
        {
            return gameObject.GetInstanceID();
        }
        public void SetEntitas(GameObject target)
        {
            Entitas = target;
        }
        public GameObject gameObject { get { return mGameObject; } }
        #endregion
        public string EntitasComponentName { get { return "VideoComponent"; } }
        /// <summary>
        /// A CompleteTiming of zero or less turns off the timed completion checks in the video
        /// system.
        /// </summary>
        public bool HasCompleteTiming { get { return CompleteTiming > 0; } }
        public bool IsStart { get; set; }
        public bool IsPausing { get; set; }
        public bool IsComplete { get; set; }
        public bool ApplyStayTime { get; set; }
        public bool AutoDispose { get; set; }
        public bool IsCompletedInCutOffMode { get; set; }
        public float StayTime { get; set; }
        public float CompleteTiming { get; set; }
        public double CutOffTime { get; set; }
        public double Time { get; set; }
        public string SearchName { get; set; }
        public System.Action OnComplete { get; set; }
        public VideoPlayer Player { get; set; }
        public GameObject Entitas { get; private set; }
    }
}
