/*
 * Describes one UI asset bundle and queues its load on a SimpleLoader. Commit can chain several
 * definitions onto one loader. Dispose clears only UISender.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;

namespace Jalnera.Game
{
    /// <summary>
    /// UI定义
    /// </summary>
    [Serializable]
    public class UIDef : IDispose
    {
        [SerializeField]
        public bool onlyLoadAB;
        [SerializeField]
        public string ABKey;
        [SerializeField]
        public string UIName;

        /// <summary>
        /// UI 发送对象，请自行包装发送器，需要自己在发送退出方法中Dispose
        /// </summary>
        public object UISender { get; set; }

        public SimpleLoader Commit(SimpleLoader target, bool isStart = false)
        {
            // With no loader given, a new auto-releasing one is created.
            if (target == null)
            {
                target = new SimpleLoader
                {
                    IsAutoRelease = true
                };
            }

            var abName = Consts.GetUIABName(ABKey, true);

            // A loader that does not release itself is disposed by OnReleaseLoader once its
            // OnLoaded fires.
            if (!target.IsAutoRelease)
            {
                target.OnLoaded += OnReleaseLoader;
            }

            // Bundle-only entries use a plain load and start only when isStart is set; others
            // queue an update that receives isStart.
            if (onlyLoadAB)
            {
                target.AddLoad(1, abName);
                if (isStart)
                    target.StartLoad();
            }
            else
            {
                target.AddABUpdate(abName, abName, isStart);
            }

            return target;
        }

        private void OnReleaseLoader(SimpleLoader loader)
        {
            loader.Dispose();
        }

        public void Dispose()
        {
            UISender = null;
        }
    }
}
