/*
 * Tags a clickable object with an id; the phase treats id 0 as a wrong pick.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public class VideoGame2ClickInfo : MonoBehaviour
    {
        public int clickId;
    }
}
