using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// The layout change a skin applies to its element's RectTransform.
    /// </summary>
    public interface ISkinRectTransform
    {
    }
}
