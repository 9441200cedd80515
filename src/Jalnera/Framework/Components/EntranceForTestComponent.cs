/*
 * Removes itself in Awake, so its inspector fields for a main scene, a load flag and a camera are
 * never read at runtime.
 */
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Components {

    public class EntranceForTestComponent : MonoBehaviour {

        [SerializeField] private int m_MainScene = -1;
        [SerializeField] private bool m_IsLoadMainScene = false;
        [SerializeField] private Camera m_CameraWillOff;

        private void Awake() {
            DestroyImmediate(this);
        }
    }

}
