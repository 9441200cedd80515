using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// Data for one unit of a slide list; each unit reads it as its own concrete type.
    /// </summary>
    public interface ISlideData
    {
    }

    /// <summary>
    /// Slide data that holds a target.
    /// </summary>
    public interface ISlideData<T>
    {
        /// <summary>
        /// The target object.
        /// </summary>
        T Target { get; set; }
    }
}
