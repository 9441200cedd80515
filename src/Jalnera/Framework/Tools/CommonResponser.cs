/*
 * Holds a success callback and a failure callback of any types; Dispose resets both to their
 * defaults, which is null for delegate types.
 */
namespace Jalnera.Framework.Tools{
    using Jalnera.Framework.Interfaces;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class CommonResponser<SuccessMethodT, FailedMethodT> : IDispose {
        public SuccessMethodT Success {get;set;}
        public FailedMethodT Failed{get;set;}
        public void Dispose(){
            this.Success = default(SuccessMethodT);
            this.Failed = default(FailedMethodT);
        }
    }
}
