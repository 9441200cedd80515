/*
 * Pooled UI argument that carries an evaluation step into EvaluatingPage.OnOpen, which sends
 * evluationStep when it receives one. Clean hands the object back to the pool, and Revert resets
 * nothing.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    public class EvaluationUIArg : IUIEventArg, IPoolItem
    {
        public int evluationStep;
        public void Clean()
        {
            Pooling<EvaluationUIArg>.To(this);
        }

        public void Revert()
        {
        }

        public string UINameOverride
        {
            get;set;
        }
        public string UIName
        {
            get;set;
        }

        public string UIABName
        {
            get;set;
        }

        public Action<INotice> LoadedCallBack
        {
            get;set;
        }
    }
}
