/*
 * Tween values as a struct: start, end, isOn and update_t, copied on assignment.
 */
using UnityEngine;

namespace Jalnera.Framework.Tools
{
    public struct TweenParm
    {
        public float start;
        public float end;
        public bool isOn;
        public float update_t;
    }
}
