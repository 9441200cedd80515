/*
 * Kinds of carousel content; NONE is zero, the default value.
 */
using UnityEngine;

namespace Jalnera.Game
{
    public enum CarouselValueType
    {
        NONE,
        SCROLLIMG,
        IMG,
        VIDEO,
        OBJECT,
        Notice,
    }
}
