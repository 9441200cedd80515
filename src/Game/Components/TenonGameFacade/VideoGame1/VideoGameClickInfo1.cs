/*
 * Per-slot clickID, set by VideoGame1Scene4: 1 marks a target, 0 a distractor.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class VideoGameClickInfo1 : MonoBehaviour
    {
        public int clickID = 0;
    }
}
