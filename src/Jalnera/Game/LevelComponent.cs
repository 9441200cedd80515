/*
 * Holds a level's start and pass animation lists and its answer component.
 */
using UnityEngine;

namespace Jalnera.Game
{
    public class LevelComponent : MonoBehaviour
    {
        public AnimList startAnimList;
        public AnimList passAnimList;
        public AnswerComponent answer;
    }
}
