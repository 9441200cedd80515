/*
 * Draws a full-rect overlay with a rectangular hole around a target RectTransform and lets pointer
 * events through only inside that hole. GuideToTarget, called directly or from a notice, sets the
 * color and computes the target bounds; OnPopulateMesh then builds an eight-vertex frame from
 * them. A null target turns the mask transparent and draws a plain quad, and the earlier color is
 * kept so it can be restored when a target returns.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications
{
	public class GuideHighlightMask : MaskableGraphic, ICanvasRaycastFilter
	{
		[SerializeField]
		private RectTransform m_Target;

		private Vector3 mTargetMin = Vector3.zero, mTargetMax = Vector3.zero;
		private bool mIsColorClear;
		private Transform mCacheTrans;
		private Color mCurMaskColor;
		private Bounds mBounds;
		private Rect mSelfRect;
		private bool mCanRefresh = true;
		private UIVertex mVert = UIVertex.simpleVert;
		private float mOuterLx, mOuterBy, mOuterRx, mOuterTy;

		protected override void Awake()
		{
			base.Awake();
			Singletons<NoticeManager>.Instance.Register(-10000, OnSetGuideTarget);
		}

		private void OnSetGuideTarget(ref INotice param)
		{
			IValueHolder<RectTransform> holder = param as IValueHolder<RectTransform>;
			// The notice must implement IValueHolder<RectTransform>. A null value clears the
			// target.
			GuideToTarget(holder.GetValue());
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Singletons<NoticeManager>.Instance.Unregister(-10000, OnSetGuideTarget);
			m_Target = null;
		}

		public void GuideToTarget(RectTransform target)
		{
			mCanRefresh = true;
			m_Target = target;
			if(null == m_Target)
			{
				ClearColor();
			}
			else
			{
				RevertColor();
			}
			RefreshGuideView();
		}

		private void SetTarget(Vector3 tarMin, Vector3 tarMax)
		{
			if(tarMin == mTargetMin && tarMax == mTargetMax)
			{
				return;
			}
			mTargetMin = tarMin;
			mTargetMax = tarMax;
			SetAllDirty();
		}

		private void RefreshGuideView()
		{
			if(!mCanRefresh)
			{
				return;
			}
			mCanRefresh = false;
			if(null == m_Target)
			{
				SetTarget(Vector3.zero, Vector3.zero);
				// Called directly because SetTarget skips dirtying when the stored bounds were
				// already zero.
				SetAllDirty();
				return;
			}
			// The bounds come out in this graphic's local space, which is the same space as the
			// vertex positions built below.
			mBounds = RectTransformUtility.CalculateRelativeRectTransformBounds(CacheTrans, m_Target);
			SetTarget(mBounds.min, mBounds.max);
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			// Zero min and max mean there is no target, so the plain rectangle is drawn. A target
			// whose bounds are exactly zero is drawn the same way.
			if(mTargetMin == Vector3.zero && mTargetMax == Vector3.zero)
			{
				base.OnPopulateMesh(vh);
				return;
			}
			vh.Clear();
			mVert = UIVertex.simpleVert;
			mVert.color = color;
			Vector2 pivot = rectTransform.pivot;
			mSelfRect = rectTransform.rect;
			// The outer corners come from the pivot. For example, a 200x100 rect with pivot (0.5,
			// 0.5) spans x −100..100 and y −50..50.
			mOuterLx = -pivot.x * mSelfRect.width;
			mOuterBy = -pivot.y * mSelfRect.height;
			mOuterRx = (1 - pivot.x) * mSelfRect.width;
			mOuterTy = (1 - pivot.y) * mSelfRect.height;
			mVert.position = new Vector3(mOuterLx, mOuterTy);
			vh.AddVert(mVert);
			mVert.position = new Vector3(mOuterRx, mOuterTy);
			vh.AddVert(mVert);
			mVert.position = new Vector3(mOuterRx, mOuterBy);
			vh.AddVert(mVert);
			mVert.position = new Vector3(mOuterLx, mOuterBy);
			vh.AddVert(mVert);
			mVert.position = new Vector3(mTargetMin.x, mTargetMax.y);
			vh.AddVert(mVert);
			mVert.position = new Vector3(mTargetMax.x, mTargetMax.y);
			vh.AddVert(mVert);
			mVert.position = new Vector3(mTargetMax.x, mTargetMin.y);
			vh.AddVert(mVert);
			mVert.position = new Vector3(mTargetMin.x, mTargetMin.y);
			vh.AddVert(mVert);

			// Vertices 0–3 are the outer corners and 4–7 the hole corners, each clockwise from
			// top-left. These eight triangles fill the band between them and leave the hole empty.
			vh.AddTriangle(4, 0, 1);
			vh.AddTriangle(4, 1, 5);
			vh.AddTriangle(5, 1, 2);
			vh.AddTriangle(5, 2, 6);
			vh.AddTriangle(6, 2, 3);
			vh.AddTriangle(6, 3, 7);
			vh.AddTriangle(7, 3, 0);
			vh.AddTriangle(7, 0, 4);
		}

		bool ICanvasRaycastFilter.IsRaycastLocationValid(Vector2 screenPos, Camera eventCamera)
		{
			if(null == m_Target)
			{
				return true;
			}

			// Inside the target the raycast is rejected, so clicks reach the element below.
			// Everywhere else, and when there is no target, the mask takes them.
			return !RectTransformUtility.RectangleContainsScreenPoint(m_Target, screenPos, eventCamera);
		}

		public void ClearColor()
		{
			// Only the first clear saves the color, so repeated clears do not overwrite it with
			// transparent.
			if(!mIsColorClear)
			{
				mCurMaskColor = color;
			}
			color = Color.clear;
			mIsColorClear = true;
		}

		public void RevertColor()
		{
			mIsColorClear = false;
			color = CurMaskColor;
		}

		private Transform CacheTrans
		{
			get
			{
				if(null == mCacheTrans)
				{
					mCacheTrans = GetComponent<RectTransform>();
				}
				return mCacheTrans;
			}
		}

		private Color CurMaskColor
		{
			get
			{
				// With no saved color, or a transparent one, the current color is used instead.
				if(mCurMaskColor == Color.clear)
				{
					mCurMaskColor = color;
				}
				return mCurMaskColor;
			}
		}
	}
}
