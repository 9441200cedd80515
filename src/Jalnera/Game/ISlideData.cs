using UnityEngine;

namespace Jalnera.Game
{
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
