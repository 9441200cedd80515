// Part of the DOTween stand-in (DOTween is not on this machine): the hidden "[DOTween]" object whose
// Update steps the tweens in every frame of the Unity stand-in (scaled and unscaled time), as DOTween's
// own hidden component does. It is made again when the world was reset; its loss drops the old tweens.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner sInstance;

        internal static void Ensure()
        {
            if (sInstance != null) return;
            var go = new GameObject("[DOTween]");
            go.hideFlags = HideFlags.HideInHierarchy;
            DontDestroyOnLoad(go);
            sInstance = go.AddComponent<DOTweenRunner>();
        }

        void Update()
        {
            TweenManager.Update(Time.deltaTime, Time.unscaledDeltaTime);
        }

        void OnDestroy()
        {
            if (sInstance == this)
            {
                sInstance = null;
                TweenManager.DropAll();
            }
        }
    }
}
