/*
 * Queue step that holds an HTTP request and a form; committing it with no request set marks the
 * step finished and moves the queue on at once.
 */
namespace Jalnera.Framework.Tools{
    using Jalnera.Framework.Loaders;
    using Jalnera.Framework.ObjectPool;
    
    using UnityEngine;
    using UnityEngine.Networking;
    using UnityEngine.UI;
    
    public class HTTPTokenStep : StepQueueItem{
        private HTTPRequest mToken;
        private WWWForm mHTTPParam;
        
        public override void Commit(){
            base.Commit();
            if(this.mToken == null){
                this.CheckQueueNext(null);
            }
        }
        
        /// <summary>
        /// Only the request and the form are kept, and paramPOST is not stored.
        /// </summary>
        public void Reinit(ref HTTPRequest token, WWWForm form = null, JSONObject paramPOST = null){
            this.mToken = token;
            this.mHTTPParam = form;
        }
        
        private void CheckQueueNext(JSONObject obj){
            DebugUtils.LogInColor("log: check queue next in HTTPTokenSte");
            base.StepFinish = true;
            base.QueueNext();
        }
        
        protected override void Purge(){
            base.Purge();
            // Only the request reference is cleared, and the form stays until the next Reinit.
            this.mToken = null;
        }
        
    }
}
