/*
 * Keeps the resolve data for one concrete type: the type itself, the interface it is bound to, an
 * alias, an optional pool and a resolver key. Reinit allocates the reflection caches and sets the
 * type. BindTo fixes the interface. ResolverKey is computed from that interface on first read and
 * cached until Purge. CreateInstance builds instances from a pool or a parameterless constructor.
 * Dispose and Revert both reset everything through Purge.
 */
using UnityEngine;
using System;
using Jalnera.Framework.Tools;
using System.Reflection;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Interfaces;

namespace Jalnera.AppointerIOC.IOC
{
    public class Resolvable : IResolvable
    {
        /// <summary>
        /// int.MaxValue marks the key as not yet computed.
        /// </summary>
        private int mResolverKey = int.MaxValue;
        private System.Type[] mTypesForResolveDecorater;
        private KeyValueList<string, MethodInfo> mMethodsINJ;
        private KeyValueList<MethodInfo, ParameterInfo[]> mMethodParametersINJ;

        public Resolvable()
        { }

        public Resolvable(System.Type type)
        {
            Reinit(type);
        }

        public void Dispose()
        {
            Purge();
        }

        public void Revert()
		{
            Purge();
        }

        private void Purge()
        {
            // Purge acts only when the parameter cache exists. An object made with the empty
            // constructor and never given Reinit keeps its Alias and BindedInterface.
            if (mMethodParametersINJ != null)
            {
                for (int i = 0, iMax = mMethodParametersINJ.Size; i < iMax; i++)
                {
                    // Each parameter array is dropped before the lists themselves are reclaimed.
                    mMethodParametersINJ[mMethodParametersINJ.Keys[i]] = null;
                }

                Utils.Reclaim(ref mMethodsINJ, true, false);
                Utils.Reclaim(ref mMethodParametersINJ, true, false);
                Utils.Reclaim(ref mTypesForResolveDecorater, true, false);
                PoolingCommon = null;
                mResolverKey = int.MaxValue;
                // Alias becomes an empty string, not null. TypeValue is not cleared here;
                // BindedInterface is cleared so the next BindTo takes effect.
                Alias = string.Empty;
                BindedInterface = null;
            }
        }

        public void Reinit(System.Type type)
        {
            mMethodsINJ = new KeyValueList<string, MethodInfo>();
            mMethodParametersINJ = new KeyValueList<MethodInfo, ParameterInfo[]>();
            TypeValue = type;
        }

        public InterfaceT CreateInstance<InterfaceT>(IResolvablePoolingCommon commonPooling = null)
        {
            InterfaceT inf = default;
            if (TypeValue != null)
            {
                // A supplied pool takes precedence. Otherwise TypeValue needs a public
                // parameterless constructor: if none exists, GetConstructor returns null and
                // Invoke throws.
                inf = commonPooling != null ? (InterfaceT)(object)commonPooling.GetInstance() :
                      (InterfaceT)TypeValue.GetConstructor(new Type[0]).Invoke(new object[0]);
            }
            // Returns default when TypeValue is null.
            return inf;
        }

        public void BindTo<InterfaceT>()
        {
            // The first BindTo wins. Later calls are ignored until Purge clears the interface.
            if (BindedInterface == null)
            {
                BindedInterface = typeof(InterfaceT);
                // An existing decorator array is kept, so the array is not replaced when the
                // object is rebound.
                if (mTypesForResolveDecorater == null)
                {
                    mTypesForResolveDecorater = new Type[] { BindedInterface };
                }
            }
        }

        public int ResolverKey
        {
            get
            {
                if (mResolverKey == int.MaxValue)
                {
                    // The key is taken from the interface bound at first read. Binding later does
                    // not change it until Purge resets it to int.MaxValue.
                    System.Type type = BindedInterface;
                    mResolverKey = IOCManager.GetResolveKey(ref type); 
                }
                return mResolverKey;
            }
        }

        public System.Type[] TypesForResolveDecorater
        {
            get
            {
                return mTypesForResolveDecorater;
            }
        }

        public string Alias { get; set; }

        public System.Type TypeValue { get; set; }

        public System.Type BindedInterface { get; private set; }

        public IResolvablePoolingCommon PoolingCommon { get; set; }
    }
}
