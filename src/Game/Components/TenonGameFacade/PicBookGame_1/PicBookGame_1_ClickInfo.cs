/*
 * Marks a clickable item as right or wrong and stores its index.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
	public class PicBookGame_1_ClickInfo : MonoBehaviour
	{
		public bool isRight;
		public int index;
	}
}
