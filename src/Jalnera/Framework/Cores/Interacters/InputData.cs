/*
 * Holds one input sample: a 3D position, a 2D screen position and a target Transform.
 */
namespace Jalnera.Framework.Cores.Interacters
{
    using UnityEngine;

    public class InputData
    {
        public Vector3 position = Vector3.zero;
        public Vector2 screenPosition = Vector2.zero;
        public Transform target;
    }
}
