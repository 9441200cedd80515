/*
 * Wraps a single Unity WWW request that LoaderManagerComponent polls each frame while
 * IsFrameUpdate is set. The constructor or Reinit stores the URL, request type, version and
 * callbacks; Load or Commit creates the request and joins the update list; OnUpdate then reports
 * progress until the request is done, fires the completion callbacks, advances the queue and
 * disposes the request. As a queue unit it holds one request, and Commit without a URL moves
 * straight to the next unit. Revert and Dispose clear the URL, queue delegates and request.
 */
using System;
using UnityEngine;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Components;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 下载服务器文件到本地后的回调
    /// </summary>
    /// <param name="loader"></param>
    public delegate void WWWLoaderDone(ILoader loader);
    /// <summary>
    /// 下载进度回调
    /// </summary>
    /// <param name="progress"></param>
    public delegate void WWWLoaderProgress(float progress);


    public class WWWLoader : IWWWLoader, ILoader
    {
        public WWWLoader(string url = null, WWWLoaderDone completed = null, WWWLoaderDone errored = null, WWWLoaderProgress progress = null, WWWLoaderType loaderType = WWWLoaderType.Normal, int version = 0)
        {
            Reinit(url, completed, errored, progress, loaderType, version);
        }
        /// <summary>
        /// Leaves everything unset; Reinit then supplies the URL and callbacks.
        /// </summary>
        public WWWLoader() { }
        /// <summary>
        /// 提供一个重置loader方法，按当前url重新创建WWW
        /// </summary>
        public void ResetLoader()
        {
            // Recreates the request for the current URL without changing the update registration,
            // so a loader that is still registered keeps polling the new request.
            InitWWWLoader(ref mUrl);
        }

        protected virtual void Purge()
        {
            PurgeWWW();
        }
        /// <summary>
        /// Stop passes false and leaves the loader registered for updates; Purge passes true. With
        /// no request the registration is left as it is.
        /// </summary>
        protected virtual void PurgeWWW(bool isRemoveUpdate = true)
        {
            if (mWWW != null)
            {
                if (isRemoveUpdate) IsFrameUpdate = false;
                mWWW.Dispose();
            }
            mWWW = null;
        }
        protected virtual void PurgeCallback()
        {
            mLoaderComplete = null;
            mLoaderProgress = null;
        }
        private void InitWWWLoader(ref string url)
        {
            Stop();//先停止、避免出现多次 “Load” 导致内存一直增长的问题(不过需要注意：当真的需要同时加载多个“WWW”时，请直接再开启新的“WWWLoader”实例)
            // An empty URL keeps the current one, so Load() with no argument reloads the last URL.
            if (!string.IsNullOrEmpty(url))
                mUrl = url;
            // Normal makes a plain request and FromCacheOrDL uses the Unity cache keyed by
            // mVersion; any other type, or no URL, leaves no request and OnUpdate then does
            // nothing.
            if (!string.IsNullOrEmpty(mUrl))
                if (mLoaderType == WWWLoaderType.Normal)
                    mWWW = new WWW(mUrl);
                else if (mLoaderType == WWWLoaderType.FromCacheOrDL)
                    mWWW = WWW.LoadFromCacheOrDownload(mUrl, mVersion);
        }
        /// <summary>
        /// Callbacks are combined with those already attached, so passing the same callback twice
        /// fires it twice; the URL is replaced even with null.
        /// </summary>
        public void Reinit(string url = null, WWWLoaderDone complete = null, WWWLoaderDone errored = null, WWWLoaderProgress progress = null, WWWLoaderType loaderType = WWWLoaderType.Normal, int version = 0)
        {
            mUrl = url;
            if (errored != null)
                mLoaderError += errored;
            if (complete != null)
                mLoaderComplete += complete;
            if (progress != null)
                mLoaderProgress += progress;
            mLoaderType = loaderType;
            mVersion = version;
        }

        /// <summary>
        /// Creates the WWW for the given url, or the current one when none is given, and joins the
        /// frame update list.
        /// </summary>
        public void Load(string url = null)
        {
            InitWWWLoader(ref url);
            IsFrameUpdate = true;
        }
        public void Stop()
        {
            PurgeWWW(false);
        }

        /// <summary>
        /// The error is checked before completion: while the request reports an error the error
        /// callback runs on each update, as the loader stays registered. On success the completion
        /// callbacks and the next-unit call run before Purge, so they can still read LoaderData;
        /// Purge then disposes the request and leaves the update list.
        /// </summary>
        public virtual void OnUpdate(int dTime)
        {
            if (mWWW != null)
                if (string.IsNullOrEmpty(mWWW.error))
                {
                    if (mWWW.isDone)
                    {
                        if (mLoaderComplete != null) mLoaderComplete(this);
                        if (mOnUnitCompleted != null) mOnUnitCompleted(this);
                        QueueNext();
                        Purge();
                    }
                    else
                    {
                        if (mLoaderProgress != null) mLoaderProgress(mWWW.progress);
                    }
                }
                else
                    if (mLoaderError != null) mLoaderError(this);
        }
        /// <summary>
        /// 是否需要进行加载时的检测(检测没有完成才重新加载的任务)
        /// </summary>
        public virtual bool IsUpdate { get { return true; } }

        private WWWLoaderType mLoaderType;
        private string mUrl;
        private WWW mWWW;
        private WWWLoaderProgress mLoaderProgress;
        private WWWLoaderDone mLoaderComplete;
        private WWWLoaderDone mLoaderError;
        private int mVersion;
        private bool mIsDispose;

        private bool mIsFrameUpdate;
        public bool IsFrameUpdate
        {
            get { return mIsFrameUpdate; }
            set
            {
                mIsFrameUpdate = value;
                // If the loader component is not found the flag still changes but the loader is
                // not registered or removed.
                LoaderManagerComponent compLoader = ComponentSingletons.Get<LoaderManagerComponent>(CoreConsts.COMP_WWW_LOADERS);
                if (compLoader == null) return;
                if (value)
                    compLoader.AddUpdateLoader(this);
                else
                    compLoader.RemoveUpdateLoader(this);
            }
        }
        public virtual void Commit()
        {
            // With no URL the unit completes at once by moving to the next one, without any
            // callback.
            if (string.IsNullOrEmpty(mUrl)){
                QueueNext();
                return;
            }
            Load();
        }
        public void QueueNext()
        {
            if (mOnNextUnit != null) mOnNextUnit(this);
        }
        public void Revert()
        {
            mUrl = string.Empty;
            mOnNextUnit = null;mOnUnitExecuted = null;
            mOnUnitCompleted = null;
            // PurgeCallback clears the completion and progress callbacks and leaves the error
            // callback attached.
            Purge();PurgeCallback();
        }

        public Jalnera.Framework.Interfaces.QueueNextUnit OnNextUnit { get { return mOnNextUnit; } set { mOnNextUnit = value; } }
        private QueueNextUnit mOnNextUnit;
        public Jalnera.Framework.Interfaces.QueueUnitCompleted OnUnitCompleted { get { return mOnUnitCompleted; } set { mOnUnitCompleted = value; } }
        private QueueUnitCompleted mOnUnitCompleted;
        public Jalnera.Framework.Interfaces.QueueUnitExecuted OnUnitExecuted { get { return mOnUnitExecuted; } set { mOnUnitExecuted = value; } }
        private QueueUnitExecuted mOnUnitExecuted;
        /// <summary>
        /// A loader counts as one unit in a queue.
        /// </summary>
        public int QueueSize { get { return 1; } }
        public bool IsLoaded
        {
            get { return mWWW != null && mWWW.isDone; }
        }
        public System.Action ActionUnit { get; set; }
        public MethodElement MethodUnit { get; set; }

        public bool IsError
        {
            // Also true before any request exists or after it was purged.
            get { return mWWW == null || !string.IsNullOrEmpty(mWWW.error); }
        }

        public WWWLoaderProgress OnProgress
        {
            get { return mLoaderProgress; }
            set { mLoaderProgress = value; }
        }
        public WWWLoaderDone OnErrored
        {
            get { return mLoaderError; }
            set { mLoaderError = value; }
        }
        public WWWLoaderDone OnComplete
        {
            get { return mLoaderComplete; }
            set { mLoaderComplete = value; }
        }
        public string URL
        {
            get { return mUrl; }
            set { mUrl = value; }
        }
        public WWW LoaderData
        {
            get { return mWWW; }
        }

        public string Error
        {
            get { return mWWW == null ? string.Empty : mWWW.error; }
        }
        public void Dispose()
        {
            // The flag makes later calls do nothing, so Revert runs once.
            if (mIsDispose) return;
            mIsDispose = true;
            Revert();
        }
    }
}
