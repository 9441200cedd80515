/*
 * Concrete serializable IBlockParam with no extra fields, usable in inspector arrays.
 */
using UnityEngine;

namespace Jalnera.Game
{
	[System.Serializable]
	public class BlockInfoParam : IBlockParam {
	}
}
