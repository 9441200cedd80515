/*
 * One unit in a slide list: its size, position, parent, visibility, click and raycast flags, a
 * recorded point, a point hit test, and a state update by index and direction.
 */
using UnityEngine;

namespace Jalnera.Game
{
    public interface ISlideUnit
    {
        void Init();

        Vector2 Size { get; }
       
        bool Visable { get; set; }

        bool IsClick { get; set; }

        Transform Parent { get; set; }
     
        float RecordPoint { get; set; }

        Vector2 Position2D { get; set; }

        bool CanRaycast { set; }
       
        /// <summary>
        /// Reads or writes one float for the axis that isVertical selects.
        /// </summary>
        float this[bool isVertical] { get; set; }

        bool ContainPoint(Vector2 pos);

        void UpdateState(int index, bool isPositive);

    }
}
