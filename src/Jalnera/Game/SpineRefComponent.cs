/*
 * On Start, links a serializable SpineDef back to its component and raises a UnityEvent with it,
 * so listeners receive the skeleton reference. Destruction removes all listeners and clears the
 * references. SpineDef forwards animation calls to either a UI SkeletonGraphic or a world
 * SkeletonAnimation, chosen by isUI.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
	[System.Serializable]
	public class SpineRefEvent : UnityEvent<SpineDef>
	{
	}

	public class SpineRefComponent : MonoBehaviour
	{
		public SpineDef spineDef;
		[SerializeField]
		private SpineRefEvent m_SpineRefEvent = new SpineRefEvent();
		protected virtual void Start()
		{
			spineDef.spineRefComp = this;
			Commit(ref spineDef);
		}

		/// <summary>
		/// The method is virtual and takes the field by ref, so an override may replace spineDef
		/// itself before, or instead of, invoking the event.
		/// </summary>
		protected virtual void Commit(ref SpineDef spineDef)
		{
			m_SpineRefEvent.Invoke(spineDef);
		}

		private void OnDestroy()
		{
			m_SpineRefEvent.RemoveAllListeners();
			spineDef.spineRefComp = null;
			spineDef.spineForUI = null;
			spineDef.spineForNormal = null;
			spineDef = null;
		}
	}

	[System.Serializable]
	public class SpineDef
	{
		public bool isUI;
		public SpineRefComponent spineRefComp;
		public SkeletonGraphic spineForUI;
		public  SkeletonAnimation spineForNormal;

		public void SetAnimation(int trackIndex, string animationName, bool loop)
		{
			// Does nothing when the reference selected by isUI is unassigned.
			if (Target != null)
			{
				if (isUI)
				{
					spineForUI.AnimationState.SetAnimation(trackIndex, animationName, loop);
				}
				else
				{
					spineForNormal.state.SetAnimation(trackIndex, animationName, loop);
				}
			}
		}

		public ISkeletonAnimation Target => isUI ? (ISkeletonAnimation)spineForUI : spineForNormal;
	}
}
