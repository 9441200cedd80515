/*
 * Spawns up to bubbleMaxCount copies of the bubble prefab as children of this object, each
 * starting at zero scale. Physics gravity stays off while this component lives. Start spawns the
 * first bubble, and each Birth hands itself back to framesTimer until the count is reached.
 */
using UnityEngine;
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
	public class BubbleBirth : MonoBehaviour
	{
		public GameObject bubble;
		public int bubbleMaxCount = 10;
		public float birthInterval = 0.5f;
		private int curBubbleCount = 0;
		public float bubbleSpeed = 0.1f;
		private Vector3 normalGravity = new Vector3(0, -9.81f, 0);
		private FramesTimer framesTimer;
		void Start()
		{
			framesTimer = new FramesTimer(birthInterval, 1, false);
			// Physics.gravity is global and affects every Rigidbody in the scene; OnDestroy
			// restores the stored default.
			Physics.gravity = new Vector3(0, 0, 0);
			Birth();
		}

		void OnDestroy()
		{
			Physics.gravity = normalGravity;
		}


		public void Birth()
		{
			GameObject go= Instantiate(bubble, transform.position, Quaternion.identity, transform);
			go.transform.localScale = Vector3.zero;
			curBubbleCount++;
			// With bubbleMaxCount 10, the tenth call stops the chain. A value of 1 or less still
			// yields one bubble, from Start.
			if (curBubbleCount < bubbleMaxCount)
			{
				framesTimer.ResetTimer(true, Birth, null, 1);
			}
		}


	}
}
