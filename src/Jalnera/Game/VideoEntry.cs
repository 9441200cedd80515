/*
 * A video card that shows a preview sprite and an optional play button. InitEntry must run first,
 * because it caches the rect transform that Position2D uses and records Width and Height from the
 * rect at that moment. The Parent setter resets the local position, so Position2D has to be set
 * after it.
 */
namespace Jalnera.Game {
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;

	public class VideoEntry : MonoBehaviour {
		[SerializeField] private Image m_Sketchmap;
		[SerializeField] private Image m_Mask;
		[SerializeField] private Button m_Play;
		private RectTransform mRectTran;

		/// <summary>
		/// Fixed in InitEntry, so later size changes are not reflected.
		/// </summary>
		public float Width { private set; get; }
		public float Height { private set; get; }

		public Transform Parent {
			set
			{	
				transform.SetParent( value );
				transform.localScale = Vector3.one;
				// Sets the world rotation to identity, not only the local rotation.
				transform.rotation = Quaternion.identity;
				transform.localPosition = Vector3.zero;
			}
		}

		public Vector2 Position2D {
			get {
				return mRectTran.anchoredPosition;
			}

			set {
				mRectTran.anchoredPosition = value;
			}
		}



		public void InitEntry (Sprite sketchMap, UnityEngine.Events.UnityAction playCallback) {
			
			this.mRectTran =transform as RectTransform;
			this.m_Sketchmap.sprite = sketchMap;
			RectTransform rt = transform as RectTransform;
			this.Width = rt.rect.width;
			this.Height = rt.rect.height;
			// A null callback leaves the play button without a listener.
			if ( playCallback != null ) {
				m_Play.onClick.AddListener( playCallback );
			}
		}
		
	}
}
