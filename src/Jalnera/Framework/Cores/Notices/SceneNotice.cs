/*
 * SceneNotice describes a scene load by index or by name and goes to the scene controller. Its
 * SubCommand comes from syncType alone: Sync gives 0, Async gives 1 and any other type gives 2.
 * IsDisposeInCommand is false for it. SceneProgressNotice carries a float progress value under
 * fixed name -1006 and subcommand -1.
 */
using System;
using System.Runtime.CompilerServices;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace Jalnera.Framework.Cores.Notices
{
    public class SceneNotice : Notice
    {
        public string SceneName = string.Empty;

        public int sceneIndex;
        /// <summary>
        /// int.MaxValue is the unset value that Purge restores.
        /// </summary>
        public int ActiveControllerName = int.MaxValue;
        public int[] activeControllerNames;
        public LoadSceneMode loadMode;
        public SceneSyncType syncType;
        public UnityAction<Scene, LoadSceneMode> onLoaded;
        public SceneNotice()
            : base()
        {
        }

        /// <summary>
        /// Unlike the AssetsNotice loaders, this only returns itself to the pool when isRelease is
        /// true, and isRelease defaults to false.
        /// </summary>
        public void LoadSync(int sceneIndexValue, LoadSceneMode mode, UnityAction<Scene,LoadSceneMode> sceneLoaded,
            int[] controllers = null,bool isRelease = false)
        {
            loadMode = mode;
            syncType = SceneSyncType.Sync;
            sceneIndex = sceneIndexValue;
            onLoaded = sceneLoaded;
            this.activeControllerNames = controllers;
            // Sent through the manager directly. Because syncType was just set to Sync, SubCommand
            // reports 0.
            Singletons<NoticeManager>.Instance.SendCommand(CoreConsts.CONTROLLER_SCENE, CoreConsts.COMMAND_SCENE, this);
            if (isRelease)
                Pooling<SceneNotice>.To(this);
        }

        /// <summary>
        /// Loading by index leaves SceneName as it was.
        /// </summary>
        public void Reinit(int sceneIndexValue, LoadSceneMode mode, UnityAction<Scene, LoadSceneMode> sceneLoaded = null, SceneSyncType sync = SceneSyncType.Sync) {
            sceneIndex = sceneIndexValue;
            loadMode = mode;
            onLoaded = sceneLoaded;
            syncType = sync;
        }

        public void Reinit(string name, LoadSceneMode mode, SceneSyncType sync = SceneSyncType.Sync)
        {
            SceneName = name;
            loadMode = mode;
            syncType = sync;
            // Loading by name sets the index to -1 and clears any load callback.
            sceneIndex = -1;
            onLoaded = null;
        }

        protected override void Purge()
        {
            base.Purge();
            // The controller array is handed to Utils.Reclaim and the field is then nulled.
            Utils.Reclaim<int>(ref activeControllerNames, true, false);
            activeControllerNames = null;
            SceneName = string.Empty;
            onLoaded = null;
            sceneIndex = -1;
            ActiveControllerName = int.MaxValue;
        }

        public override int SubCommand
        {
            get
            {
                // Every branch overwrites the base value, so SetSubCommand has no effect here. For
                // example, Async gives 1 and Back gives 2.
                int cName = base.SubCommand;
                if (syncType == SceneSyncType.Sync)
                    cName = 0;
                else if (syncType == SceneSyncType.Async)
                    cName = 1;
                else
                    cName = 2;
                return cName;
            }
        }

        public override bool IsDisposeInCommand
        {
            get
            {
                return false;
            }
        }

        public void ExitGame()
        {
            // Back is neither Sync nor Async, so SubCommand reports 2 for both sends below.
            syncType = SceneSyncType.Back;
            Singletons<NoticeManager>.Instance.SendCommand(CoreConsts.CONTROLLER_SCENE, CoreConsts.COMMAND_SCENE, this);
            Call(CoreConsts.CONTROLLER_SCENE, CoreConsts.COMMAND_SCENE, SceneCommand.SUB_RERTURN_SCENE);
        }
    }

    public class SceneProgressNotice : Notice
    {
        public float Progress;

        public void Reinit(float progress)
        {
            Progress = progress;
        }

        /// <summary>
        /// Resets progress to 0 as well as running the base clean-up.
        /// </summary>
        public override void Revert()
        {
            base.Revert();
            Progress = 0f;
        }

        public override int SubCommand
        {
            get
            {
                return -1;
            }
        }

        public override int Name
        {
            get
            {
                return -1006;
            }
        }
    }
}
