/*
 * Looks up each SDK by the requested interface type in mSDKs. On a miss, the platform creator is
 * chosen once from Application.platform, and CreateSDK maps the four known interfaces to that
 * creator's factory methods. Dispose empties the cache and drops the creator, so the next GetSDK
 * picks the creator and builds each SDK again.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// Hands out the SDKs by interface (GetSDK&lt;INativeSDK&gt;() and so on). Each SDK is made
    /// once, on first request, by the creator of the platform the app runs on, and kept until
    /// Dispose (Core.CloseUp). An SDK the platform does not have comes back null.
    /// </summary>
    public class SDKManager : Singletons<SDKManager>
    {
        private ISDKCreator mCreator;

        private Dictionary<Type, object> mSDKs = new Dictionary<Type, object>();

        public T GetSDK<T>() where T : class
        {
            object sdk;
            if (!mSDKs.TryGetValue(typeof(T), out sdk))
            {
                if (mCreator == null)
                {
                    // The creator is resolved lazily here, so nothing touches the platform until
                    // the first SDK is asked for.
                    mCreator = SDKCreatorFactory.GetCreator(GetPlatformType());
                }
                sdk = CreateSDK(typeof(T));
                // A null result is not cached, so asking for an unsupported type runs CreateSDK
                // again on every call and returns null each time.
                if (sdk != null)
                {
                    mSDKs[typeof(T)] = sdk;
                }
            }
            return sdk as T;
        }

        private object CreateSDK(Type sdkType)
        {
            if (sdkType == typeof(INativeSDK))
            {
                return mCreator.CreateNativeSDK();
            }
            if (sdkType == typeof(IWechatSDK))
            {
                return mCreator.CreateWechatSDK();
            }
            if (sdkType == typeof(ITalkingDataSDK))
            {
                return mCreator.CreateTalkingDataSDK();
            }
            if (sdkType == typeof(IOralEvaluation))
            {
                return mCreator.CreateOralEvaluation();
            }
            return null;
        }

        /// <summary>
        /// Every platform not listed falls to Windows; for example RuntimePlatform.Android or
        /// WindowsEditor gives PlatformType.Windows.
        /// </summary>
        private static PlatformType GetPlatformType()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return PlatformType.Ios;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return PlatformType.Mac;
                default:
                    return PlatformType.Windows;
            }
        }

        public override void Dispose()
        {
            foreach (object sdk in mSDKs.Values)
            {
                // Each cached SDK is cast to IDispose, so one that does not implement it reaches
                // Reclaim as null.
                Utils.Reclaim(sdk as Framework.Interfaces.IDispose);
            }
            mSDKs.Clear();
            mCreator = null;
            base.Dispose();
        }
    }
}
