/*
 * Minimal show item whose UIRect is its own transform as a RectTransform.
 */
using Jalnera.Framework.UI;
using UnityEngine;
namespace Jalnera.Game
{
	public class CommonPicItem : IShowItem
	{
		public override RectTransform UIRect
		{
			get
			{
				return transform as RectTransform;
			}
		}
	}
}
