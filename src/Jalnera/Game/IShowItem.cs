/*
 * Base for the items stacked by EvaluatingResult; Height is read from the subclass's UIRect, and
 * Init is an optional hook.
 */
using Jalnera.Framework.UI;
using UnityEngine;
namespace Jalnera.Game
{
	public abstract class IShowItem : MonoBehaviour
	{
		public float Height
		{
			get
			{
				return UIRect.rect.height;
			}
		}
		public abstract RectTransform UIRect { get; }

		public virtual void Init()
		{

		}
	}
}
