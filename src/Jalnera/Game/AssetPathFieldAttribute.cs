/*
 * Empty Unity property attribute used to mark string fields such as GizmoSetting.spritePath.
 */
using UnityEngine;

namespace Jalnera.Game
{
	public class AssetPathFieldAttribute : PropertyAttribute
	{

	}
}
