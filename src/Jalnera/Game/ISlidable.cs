/*
 * Receives slide begin, move and end, each with a UI position and a delta.
 */
using UnityEngine;

namespace Jalnera.Game
{
    public interface ISlidable
    {
        void BeginSlide(Vector2 uipos, Vector2 delta);
        void Sliding(Vector2 uipos, Vector2 delta);
        void EndSlide(Vector2 uipos, Vector2 delta);

    }
}
