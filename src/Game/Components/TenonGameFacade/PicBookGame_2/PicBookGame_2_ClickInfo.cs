/*
 * Tags a bubble with the picture index it shows, checked on click.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_2
{
    public class PicBookGame_2_ClickInfo : MonoBehaviour
    {
        public int bubbleIndex;
    }
}
