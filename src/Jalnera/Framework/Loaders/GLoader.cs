/*
 * Wraps a UnityWebRequest as a reusable pool item: Reinit stores the address, looks up the shared
 * coroutine component if none is cached, and builds a requester from that address. Revert, also
 * reached through Dispose, disposes the requester and clears the address, name, coroutine
 * reference and result bytes so the instance can be reused. Downloaded bytes are exposed read-only
 * through DonwloadData.
 */
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Interfaces;

using UnityEngine;
using UnityEngine.Networking;

namespace Jalnera.Framework.Loaders
{
    public class GLoader : IPoolItem
    {
        protected static GameObject CoroutineOwner;
        protected string mUrl;
        protected byte[] mResultData;
        protected UnityWebRequest mRequester;
        protected CoroutineComponent mCoroutine;

        public const int HTTP_REQUEST_STATU_200 = 200;

        /// <summary>
        /// Virtual so subclasses can build a different requester; it reads mUrl, so it must run
        /// after the address is set.
        /// </summary>
        protected virtual void InitRequester()
        {
            mRequester = new UnityWebRequest(mUrl);
        }

        void SetCoroutine()
        {
            // Revert nulls mCoroutine, so each Reinit after a Revert looks the component up again.
            if (mCoroutine == null)
            {
                mCoroutine = ComponentSingletons.Get<CoroutineComponent>(CoreConsts.COMP_COROUTINE);
            }
        }

        public CoroutineComponent GetCoroutine()
        {
            return mCoroutine;
        }


        #region IPoolItem
        /// <summary>
        /// 资源池对象缓存标值
        /// </summary>
        public string Name { get; set; } = string.Empty;

        public virtual void Dispose()
        {
            Revert();
        }

        protected virtual void Clear()
        {
            if (mRequester != null)
            {
                mRequester.Dispose();
            }
            // Nulling after disposal makes a repeated Clear or Revert skip the second Dispose.
            mRequester = null;
        }

        public virtual void Reinit(string url)
        {
            //请求地址
            mUrl = url;
            SetCoroutine();
            // Must follow the mUrl assignment, because InitRequester builds the request from it.
            InitRequester();
        }

        public virtual void Revert()
        {
            Clear();
            mUrl = string.Empty;
            Name = string.Empty;
            mCoroutine = null;
            mResultData = null;
        }

        /// <summary>
        /// Changes only mUrl; an existing requester keeps its old address until InitRequester runs
        /// again.
        /// </summary>
        protected virtual void SetURL(string url)
        {
            mUrl = url;
        }

        public void SendNotice(INotice param)
        {
            if (param == null)
            {
                // A null notice is ignored rather than passed on to the notice system.
                return;
            }
            NoticeManagerExtensions.Send(param, int.MaxValue, false);
        }

        #endregion


        #region public properties
        public virtual string Url
        {
            get
            {
                return mUrl;
            }
            set
            {
                mUrl = value;
            }
        }

        public byte[] DonwloadData
        {
            get
            {
                return mResultData;
            }
        }
        #endregion
    }
}
