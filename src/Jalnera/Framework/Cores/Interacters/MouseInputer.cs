namespace Jalnera.Framework.Cores.Interacters
{
    using System;
    using Jalnera.Framework.Tools;
    using UnityEngine;

    /// <summary>
    /// Taps and drags on scene objects of the given layers. The owner calls CheckInteracting once
    /// a frame; it reads the pointer, casts a ray from the main camera and calls the callbacks.
    /// A press that moves more than the drag distance (in screen pixels) becomes a drag; a press
    /// released without a drag on the object it started on is a click (onClickObj); a release over
    /// any object calls onClickObjUp with that object. Callbacks of destroyed objects are dropped.
    /// </summary>
    public class MouseInputer : Singletons<MouseInputer>
    {
        public Action<InputData> onClickObjDown;
        public Action<InputData> onClickObjUp;
        public Action<InputData> onClickNoneDown;
        public Action<GameObject> onClickObj;
        public Action<GameObject> onEnter;
        public Action<InputData> onDragStart;
        public Action<InputData> onDrag;
        public Action<InputData> onDragEnd;

        private LayerMask mLayerMask;
        private float mDragDistance;
        private bool mIsPressing;
        private bool mIsDragging;
        private Vector3 mPressScreenPosition;
        private Transform mPressTarget;
        private Transform mOverTarget;
        private readonly InputData mInputData = new InputData();

        /// <summary>
        /// Sets the layers and the drag distance; the callbacks already set are kept.
        /// </summary>
        /// <param name="isOpenInput">whether input is open at once</param>
        /// <param name="dragDistance">screen distance a press moves before it is a drag</param>
        /// <param name="layerMask">layers whose colliders can be hit</param>
        public void Init(bool isOpenInput, float dragDistance, LayerMask layerMask)
        {
            IsOpenInput = isOpenInput;
            mDragDistance = dragDistance;
            mLayerMask = layerMask;
            ResetPress();
        }

        public void OpenInput()
        {
            IsOpenInput = true;
        }

        /// <summary>
        /// Closing ends a press or drag in progress without calling the up or drag-end callbacks.
        /// </summary>
        public void CloseInput()
        {
            IsOpenInput = false;
            ResetPress();
        }

        /// <summary>
        /// Reads the pointer for this frame and calls the callbacks.
        /// </summary>
        public void CheckInteracting()
        {
            if (!IsOpenInput)
            {
                return;
            }

            Vector3 screenPos = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                Transform hit = Raycast(screenPos);
                mIsPressing = true;
                mIsDragging = false;
                mPressScreenPosition = screenPos;
                mPressTarget = hit;
                mOverTarget = hit;
                if (hit != null)
                {
                    Call(ref onClickObjDown, Fill(screenPos, hit));
                }
                else
                {
                    Call(ref onClickNoneDown, Fill(screenPos, null));
                }
                // a callback may have closed the input
                if (!IsOpenInput)
                {
                    return;
                }
            }

            if (mIsPressing && Input.GetMouseButton(0))
            {
                CheckEnter(screenPos);
                if (!mIsDragging && (mPressTarget != null || IsNullStart)
                    && Vector3.Distance(screenPos, mPressScreenPosition) > mDragDistance)
                {
                    mIsDragging = true;
                    Call(ref onDragStart, Fill(screenPos, mPressTarget));
                }
                if (mIsDragging)
                {
                    Call(ref onDrag, Fill(screenPos, mPressTarget));
                }
            }
            else if (!mIsPressing)
            {
                CheckEnter(screenPos);
            }

            if (mIsPressing && Input.GetMouseButtonUp(0))
            {
                Transform hit = Raycast(screenPos);
                Transform pressTarget = mPressTarget;
                bool wasDragging = mIsDragging;
                ResetPress();
                if (wasDragging)
                {
                    Call(ref onDragEnd, Fill(screenPos, pressTarget));
                }
                if (hit != null)
                {
                    Call(ref onClickObjUp, Fill(screenPos, hit));
                    if (!wasDragging && hit == pressTarget)
                    {
                        Call(ref onClickObj, hit.gameObject);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every callback and closes the input.
        /// </summary>
        public override void Dispose()
        {
            onClickObjDown = null;
            onClickObjUp = null;
            onClickNoneDown = null;
            onClickObj = null;
            onEnter = null;
            onDragStart = null;
            onDrag = null;
            onDragEnd = null;
            IsNullStart = false;
            CloseInput();
        }

        private void CheckEnter(Vector3 screenPos)
        {
            if (onEnter == null)
            {
                return;
            }
            Transform over = Raycast(screenPos);
            if (over != mOverTarget)
            {
                mOverTarget = over;
                Call(ref onEnter, over != null ? over.gameObject : null);
            }
        }

        /// <summary>
        /// Calls each callback in turn. A callback whose owner (a scene object) has been destroyed is
        /// dropped instead: a game leaves its callbacks here when it is destroyed, and the next game's
        /// taps must not reach it.
        /// </summary>
        private static void Call<T>(ref Action<T> callbacks, T arg)
        {
            if (callbacks == null)
            {
                return;
            }
            foreach (Action<T> callback in callbacks.GetInvocationList())
            {
                UnityEngine.Object owner = callback.Target as UnityEngine.Object;
                if (!ReferenceEquals(owner, null) && owner == null)
                {
                    callbacks -= callback;
                }
                else
                {
                    callback(arg);
                }
            }
        }

        private void ResetPress()
        {
            mIsPressing = false;
            mIsDragging = false;
            mPressTarget = null;
            mOverTarget = null;
        }

        private InputData Fill(Vector3 screenPos, Transform target)
        {
            mInputData.screenPosition = screenPos;
            mInputData.position = ToWorld(screenPos);
            mInputData.target = target;
            return mInputData;
        }

        private static Vector3 ToWorld(Vector3 screenPos)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return screenPos;
            }
            // objects lie on the z = 0 plane, in front of the camera
            screenPos.z = -cam.transform.position.z;
            Vector3 world = cam.ScreenToWorldPoint(screenPos);
            world.z = 0;
            return world;
        }

        /// <summary>
        /// The nearest collider of the layers under the pointer.
        /// </summary>
        private Transform Raycast(Vector3 screenPos)
        {
            Camera cam = Camera.main;
            if (cam == null)
            {
                return null;
            }
            Ray ray = cam.ScreenPointToRay(screenPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 1000, mLayerMask))
            {
                return hit.transform;
            }
            return null;
        }

        /// <summary>
        /// Whether input reaches the callbacks.
        /// </summary>
        public bool IsOpenInput { get; private set; }

        /// <summary>
        /// Whether a press that started on no object can still become a drag.
        /// </summary>
        public bool IsNullStart { get; set; }
    }
}
