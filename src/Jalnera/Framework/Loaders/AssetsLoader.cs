/*
 * Downloads one resource with UnityWebRequest and reports the outcome. LoaderType picks the
 * request kind: asset bundle, audio clip, texture or plain buffered bytes. Load sends the request
 * and subscribes CheckLoading to its completion. CheckLoadedResult then either fails, succeeds and
 * advances the queue, or rebuilds the request and retries. Both outcomes send a pooled notice and
 * call the matching AssetsLoaderResponder callback. As a queue unit of size one, Commit starts the
 * load and a success calls OnNextUnit; Clear and ResetLoader detach the pending operation so a
 * late completion cannot act on a reset loader.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 加载器
    /// </summary>
    public class AssetsLoader : GLoader, IQueueExecuter
    {
        public enum AssetsLoaderType
        {
            ASSET_BUNDLE,
            AUDIO_CLIP,
            TEXTURE,
            TEXT,
            NONE
        }
        /// <summary>
        /// Shared by every loader. With 5, a loader gives up when RetryCount reaches 5, that is, on
        /// the fifth completion that was neither an error nor a 200.
        /// </summary>
        public static int retryMax = 5;
        /// <summary>
        /// Non-null once a request has been sent. Load uses it to refuse starting a second send on
        /// the same loader until Clear or ResetLoader sets it back to null.
        /// </summary>
        private AsyncOperation mAsyncOperation;

        private AssetsLoaderResponder mResponder;

        protected int RetryCount { get; set; }
        public bool IsFromFile { get; set; }

        public Action ActionUnit { get; set; }
        public MethodElement MethodUnit { get; set; }

        public QueueNextUnit OnNextUnit { get; set; }

        public QueueUnitCompleted OnUnitCompleted { get; set; }

        public QueueUnitExecuted OnUnitExecuted { get; set; }

        public string LoadError { get; set; }
        public string ABLoadName { get; set; }
        public string AssetsVersion { get; set; }

        public AssetsLoaderType LoaderType { get; set; }

        public int QueueSize { get { return 1; } }

        private AudioType mAudioType;

        private MethodUpdater mReloadAginChecker;
        public AssetsLoaderResponder Responder
        {
            get { return mResponder; }
            set { SetResponder( ref value ); }
        }

        public AssetBundle Assets { get; private set; }

        /// <summary>
        /// False before any send, since there is no operation yet.
        /// </summary>
        public bool IsDone { get { return mAsyncOperation != null && mAsyncOperation.isDone; } }

        public float Progress { get { return ( null == mAsyncOperation ) ? 0.0f : mAsyncOperation.progress; } }

        /// <summary>
        /// 下载进度
        /// </summary>
        public float DownloadProgress { get { return ( null == mRequester ) ? 0.0f : mRequester.downloadProgress; } }

        public bool CheckNetNotRechable { get; set; }

        private bool mIsDispose = false;
        /// <summary>
        /// Clears the dispose flag so a pooled loader can be disposed again. The type and audio
        /// type are stored before base.Reinit because InitRequester reads both when it builds the
        /// request.
        /// </summary>
        public virtual void Reinit( string url, AssetsLoaderType type = AssetsLoaderType.ASSET_BUNDLE, AudioType audioType = AudioType.UNKNOWN )
        {
            mIsDispose = false;

            LoaderType = type;
            mAudioType = audioType;
            base.Reinit( url );
        }

        private void CreateAudioClipRequester()
        {
            mRequester = UnityWebRequestMultimedia.GetAudioClip( mUrl, mAudioType );
        }

        private void CreateTextureRequester()
        {
            mRequester = UnityWebRequestTexture.GetTexture( mUrl );
        }

        /// <summary>
        /// An empty URL leaves mRequester as it was.
        /// </summary>
        protected override void InitRequester()
        {
            if ( string.IsNullOrEmpty( mUrl ) ) return;

            switch ( LoaderType )
            {
                case AssetsLoaderType.ASSET_BUNDLE:
                    mRequester = UnityWebRequestAssetBundle.GetAssetBundle( mUrl );
                    break;
                case AssetsLoaderType.AUDIO_CLIP:
                    CreateAudioClipRequester();
                    break;
                case AssetsLoaderType.TEXTURE:
                    CreateTextureRequester();
                    break;
                case AssetsLoaderType.TEXT:
                    break;
                case AssetsLoaderType.NONE:
                default:
                    // The plain GET gets a buffer handler so RequesterLoaded can copy the raw
                    // bytes into mResultData.
                    mRequester = new UnityWebRequest( mUrl );
                    mRequester.downloadHandler = new DownloadHandlerBuffer();
                    break;
            }
        }

        /// <summary>
        /// If the pool takes the loader back, the base teardown is skipped. The flag makes any
        /// later call a no-op.
        /// </summary>
        public override void Dispose()
        {
            if ( mIsDispose || Pooling<AssetsLoader>.CheckAndRevert( this ) )
            {
                mIsDispose = true;
                return;
            }

            base.Dispose();
            mIsDispose = true;
        }

        protected override void Clear()
        {
            base.Clear();

            // The loader unsubscribes before dropping the operation, so a completion that arrives
            // later cannot run CheckLoadedResult on a cleared loader.
            if ( null != mAsyncOperation ) mAsyncOperation.completed -= CheckLoading;
            Utils.SetUpdater( mReloadAginChecker, false );

            SetResponderNull();

            IsFromFile = false;
            AssetsVersion = string.Empty;

            OnNextUnit = null;
            OnUnitExecuted = null;
            OnUnitCompleted = null;

            Assets = null;
            mAsyncOperation = null;
            mResultData = null;
        }

        #region loader

        /// <summary>
        /// This does nothing without a requester, and a null responder keeps the current one. A URL
        /// change is only honoured before the first send: for example, Load("a/b") on a loader
        /// whose Url is "a/c" disposes the old request, builds a new one and then starts. Once an
        /// operation exists, the call only logs, so a reload needs ResetLoader or Clear first.
        /// </summary>
        public void Load( string urlValue = "", AssetsLoaderResponder responder = null )
        {
            if ( null == mRequester ) return;

            if ( null == responder ) responder = mResponder;

            SetResponder( ref responder );

            if ( null == mAsyncOperation )
            {
                if ( !urlValue.IsNullOrEmpty() && Url != urlValue )
                {
                    Url = urlValue;
                    mRequester.Dispose(); //检测到Url变更，重新加载资源
                    InitRequester();
                }
                StartLoad();
            }
            else
            {
                Singletons<Tester>.Instance.Log( Singletons<TesterAssets>.Instance, 9, ABLoadName );
            }
        }

        public void Load( AssetsLoaderResponder responder = null )
        {
            Load( string.Empty, responder );
        }

        /// <summary>
        /// A different responder replaces the old one, and the old one goes back to the pool. The
        /// same instance, by Equals, is kept. Through the Responder setter, null also returns the
        /// old one and leaves none; Load never passes null here because it substitutes mResponder
        /// first.
        /// </summary>
        private void SetResponder( ref AssetsLoaderResponder responder )
        {
            if ( null != mResponder )
            {
                if ( !( mResponder.Equals( responder ) ) )
                {
                    //如果更换了响应器，则返还之前的响应器
                    if ( null != mResponder ) Pooling<AssetsLoaderResponder>.To( mResponder );
                    mResponder = responder;
                }
            }
            else
            {
                mResponder = responder;
            }           
        }

        #endregion

        #region Controllers

        /// <summary>
        /// The responder goes back to the pool if the pool accepts it. Otherwise it is disposed,
        /// which clears its callbacks.
        /// </summary>
        void SetResponderNull()
        {
            if ( null != mResponder )
            {
                if ( !Pooling<AssetsLoaderResponder>.CheckAndRevert( mResponder ) )
                {
                    mResponder.Dispose();
                }
                mResponder = null;
            }
        }

        private void SetAsyncOperation()
        {
            
            mAsyncOperation = mRequester.SendWebRequest();
        }

        private bool IsRequesterError()
        {
            // Network and HTTP error statuses fail at once in CheckLoadedResult, without any
            // retry.
            return mRequester.isNetworkError || mRequester.isHttpError;
        }

        /// <summary>
        /// Errors fail, and a 200 with a download handler succeeds. Any other response, such as a
        /// redirect status, is retried. A retry disposes the sent request and builds a fresh one,
        /// since a UnityWebRequest is sent only once.
        /// </summary>
        private void CheckLoadedResult()
        {
            if ( IsRequesterError() )
            {
                LoadFailed();
                return;
            }

            if ( null != mRequester.downloadHandler && mRequester.responseCode == HTTP_REQUEST_STATU_200 )
            {
                Loaded();

                // The queue only advances after Loaded has stored the content and notified
                // listeners.
                QueueNext();
            }
            else
            {
                // NotifyLoaderCompleteListener resets this counter to zero, so each new load
                // starts with the full number of retries.
                RetryCount++;
                if ( RetryCount >= retryMax )
                {
                    Singletons<Tester>.Instance.Log( Singletons<TesterAssets>.Instance, 10, mUrl );

                    LoadFailed();
                }
                else
                {
                    mRequester.Dispose();
                    InitRequester();
                    StartLoad();
                }
            }
        }

        private void StartLoad()
        {
            if ( null != mRequester )
            {
                // Subscribing happens right after the send, on the new operation object; every
                // retry therefore needs this fresh subscription.
                SetAsyncOperation();
                mAsyncOperation.completed += CheckLoading;
            }
        }

        private void CheckLoading( AsyncOperation oper )
        {
            // Unsubscribing first makes each operation's completion handled once.
            oper.completed -= CheckLoading;

            CheckLoadedResult();
        }

        public void StopLoad()
        {
            Clear();
        }

        /// <summary>
        /// The notice is taken from the pool, initialised with the name and this loader, then
        /// returned to the pool at once.
        /// </summary>
        private void SendLoaderNotice( int noticeName )
        {
            AssetsLoaderNotice notice = Pooling<AssetsLoaderNotice>.From();
            
            notice.Reinit( noticeName, this );
            Pooling<AssetsLoaderNotice>.To( notice );
        }

        protected virtual void LoadFailed()
        {
            // The error is copied before notifying so that Failed callbacks can read LoadError.
            LoadError = mRequester.error;
            Singletons<Tester>.Instance.Log( Singletons<TesterAssets>.Instance, 14, LoadError, mRequester.responseCode+"", mRequester.url );
            Singletons<Tester>.Instance.Log( Singletons<TesterAssets>.Instance, 18, mRequester.url );

            NotifyLoaderCompleteListener( false );
        }

        /// <summary>
        /// 加载失败后重新加载
        /// </summary>
        public void LoadAgin()
        {
            Debug.Log( "load agin" );
            // Detaching the old operation first keeps its completion from starting a second result
            // check alongside the new request.
            if ( null != mAsyncOperation ) mAsyncOperation.completed -= CheckLoading;

            InitRequester();
            StartLoad();
        }

        protected virtual void Loaded()
        {
            // Content is extracted before listeners run, so Successed can read Assets or the raw
            // bytes.
            RequesterLoaded();
            NotifyLoaderCompleteListener( true );
        }

        private void RequesterLoaded()
        {
            // Only asset bundles and the plain buffered request store a result. Audio and texture
            // content stays in the request's download handler.
            switch ( LoaderType )
            {
                case AssetsLoaderType.ASSET_BUNDLE:
                    Assets = DownloadHandlerAssetBundle.GetContent( mRequester );
                    Singletons<TesterAssets>.Instance.LogAfterLoaded( 11, Assets, mUrl );
                    break;
                case AssetsLoaderType.AUDIO_CLIP:
                    break;
                case AssetsLoaderType.TEXTURE:
                    break;
                case AssetsLoaderType.TEXT:
                    break;
                case AssetsLoaderType.NONE:
                default:
                    var handler = mRequester.downloadHandler as DownloadHandlerBuffer;
                    mResultData = handler.data;
                    break;
            }
        }

        private void NotifyLoaderCompleteListener( bool success )
        {
            RetryCount = 0;

            // The notice goes out before the responder callbacks in both outcomes.
            int noticeName = success ? CoreConsts.FNOTICE_ASSETS_LOADER_COMPLETE : CoreConsts.FNOTICE_ASSETS_LOADER_FAILED;
            SendLoaderNotice( noticeName );

            if ( success )
            {
                if ( null != mResponder && null != mResponder.Successed )
                    mResponder.Successed.Invoke( this );
            }
            else
            {
                // On failure any earlier content is dropped, so a failed loader exposes no stale
                // data.
                Assets = null;
                mResultData = null;
                if ( null != mResponder && null != mResponder.Failed )
                    mResponder.Failed.Invoke( this );
            }
        }

        /// <summary>
        /// Url is read back from the sent request before it is disposed, so the rebuilt request
        /// targets the same address. Clearing mAsyncOperation lets the next Load send again.
        /// </summary>
        internal void ResetLoader()
        {
            if ( null != mAsyncOperation ) mAsyncOperation.completed -= CheckLoading;

            mAsyncOperation = null;

            Url = mRequester.url;

            mRequester.Dispose();
            InitRequester();
        }
        #endregion
        

        /// <summary>
        /// This is the queue entry point. The empty URL keeps Url unchanged, and the current
        /// responder is reused.
        /// </summary>
        public virtual void Commit()
        {
            Load( string.Empty, mResponder );
        }

        public void QueueNext()
        {
            if ( null != OnNextUnit )
                OnNextUnit.Invoke( this );
        }
    }
}
