/*
 * Runs a drag-and-drop pairing round: each answer object can be dragged and dropped onto a
 * partner, and the round passes once every pair is matched. OnPhaseStart reads the level's pair
 * answer list, enables the answers' colliders and connects the shared MouseInputer's drag
 * callbacks to this class. While a drag is active, Update casts a ray from the pointer every frame
 * and stores whatever pair-layer object lies under it. OnDragEnd uses that stored object to choose
 * between Correct and Mistake. Purge and OnDestroy reset the state so the phase can run again.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    public class DragPhase: GamePhase
    {
        public LayerMask layerMask;
        public bool isDragUp = true;
        /// <summary>
        /// Multiplier applied to an object's scale when its drag starts and divided out when it
        /// ends, so a scale of 1 becomes 1.01 during the drag and returns to 1.
        /// </summary>
        private float dragScale = 1.01f;
        public bool isSetParent = false;
        protected ShapePairAnswerList m_AnswerList;
        protected int totalAnswerCount;
        /// <summary>
        /// Holds the first position recorded for each dragged object. It is only written when the
        /// key is absent, so a wrong drop always sends the object back to where it started the
        /// round, not to where an earlier drop left it.
        /// </summary>
        private KeyValueList<GameObject, Vector3> dragOldPosList = new KeyValueList<GameObject, Vector3>();
        protected MouseInputer mouseInputer;
        protected ReadyParam readyParam;
        protected IReadyGamePhase readyGamePhase;
        private DragShapeAnimPhase initPhase;
        private Transform curDragAnswer;

        /// <summary>
        /// Must run before any input arrives, because OnDragStart, OnDrag and OnDragEnd all rely on
        /// the answer list and the position list prepared here.
        /// </summary>
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            IGamePhase _initPhase = Foundation.GetPhase<DragShapeAnimPhase>();
            if (_initPhase != null)
            {
                initPhase = _initPhase as DragShapeAnimPhase;
            }

            if (this.dragOldPosList != null)
            {
                // Reuses the list between rounds so no stale start positions carry over.
                this.dragOldPosList.Clear(false);
            }
            else
            {
                this.dragOldPosList = new KeyValueList<GameObject, Vector3>();
            }
            rightCount = 0;
            readyGamePhase = Foundation.GetReadyGamePhase();
            readyParam = readyGamePhase.ReadyParam;

            if (readyParam != null)
            {
                LevelComponent levelParam = readyParam.levelParam;
                if (levelParam != null && levelParam.answer != null)
                {
                    // The `as` cast yields null for any other answer type, and the lines below use
                    // the list unchecked, so the level must supply a ShapePairAnswerList.
                    m_AnswerList = levelParam.answer as ShapePairAnswerList;
                }
            }

            OpenAnswerCollider();

            totalAnswerCount = m_AnswerList.AnswerTotalCount;

            mouseInputer = Singletons<MouseInputer>.Instance;
            mouseInputer.Init(true, 3f, layerMask);

            // Replaces any earlier handlers on the shared inputer, so only this phase reacts to
            // its drags and clicks.
            mouseInputer.onDragStart = OnDragStart;
            mouseInputer.onDrag = OnDrag;
            mouseInputer.onDragEnd = OnDragEnd;
            mouseInputer.onClickObjDown = OnClickDown;
        }

        private void OnClickDown(InputData arg0)
        {
            if (initPhase != null)
            {
                initPhase.PlayCurAudio();
            }
        }

        private void OpenAnswerCollider()
        {
            List<GameObject> allAnswer = m_AnswerList.GetAllAnswerObj();
            for (int i = 0, count = allAnswer.Count; i < count; i++)
            {
                CollidersEnable(allAnswer[i], true);
            }
        }

        /// <summary>
        /// Starts a drag only when the pointer is over a target. It plays the pick-up sound,
        /// enlarges the target slightly and records its starting position once.
        /// </summary>
        protected virtual void OnDragStart(InputData arg0)
        {
            if (arg0.target == null)
            {
                return;
            }

            Foundation.PlayGameAudio("game_0_cards_turnaround");
            isDrag = true;
            curDragAnswer = arg0.target;

            if (curDragAnswer != null)
            {
                // A zero-duration tween, so the enlarged scale applies at once.
                curDragAnswer.DOScale(curDragAnswer.localScale * dragScale, 0);
                if (!dragOldPosList.IsContainsKey(curDragAnswer.gameObject))
                {
                    dragOldPosList.Put(curDragAnswer.gameObject, curDragAnswer.position);
                }
            }
        }

        private void OnDrag(InputData arg0)
        {
            if (curDragAnswer == null)
            {
                return;
            }

            // Starts a new 0.2 second move toward the pointer on each drag callback, so the object
            // trails slightly behind the cursor.
            curDragAnswer.DOMove(arg0.position, 0.2f);
        }

        /// <summary>
        /// Clears isDrag first, so Update stops raycasting and hitTarget keeps the last object
        /// found under the pointer during the drag.
        /// </summary>
        protected virtual void OnDragEnd(InputData arg0)
        {
            isDrag = false;

            Transform target = arg0.target;
            if (target == null)
            {
                return;
            }

            if (curDragAnswer != null)
            {
                // Undoes the drag enlargement, for example 1.01 / 1.01 = 1.
                target.transform.localScale = curDragAnswer.localScale / dragScale;
            }

            // When the drop lands on a pair-layer object, the answer list decides whether the two
            // form a pair. A wrong partner is sent back to its start position, while a drop on
            // nothing leaves the object where it was released.
            ClickResult dragObj = m_AnswerList.GetAnswerResultFromObj(target.gameObject);
            if (hitTarget != null)
            {
                ClickResult hittarget = m_AnswerList.GetAnswerResultFromObj(hitTarget);
                if (m_AnswerList.CheckIsPair(target.gameObject, hitTarget))
                {
                    Correct(dragObj, hittarget);
                }
                else
                {
                    Mistake(dragObj, hittarget, true);
                }
            }
            else
            {
                Mistake(dragObj,null,false);
            }

            this.curDragAnswer = null;
        }

        /// <summary>
        /// Slides the dragged object onto its partner and disables its colliders so it cannot be
        /// picked up again. It then counts the match and passes the round once the count reaches
        /// the total; with 3 pairs, the third Correct call triggers Pass.
        /// </summary>
        protected virtual void Correct(ClickResult dragObj, ClickResult _hittarget)
        {
            dragObj.transform.DOMove(_hittarget.transform.position, 0.2f);
            CollidersEnable(dragObj.gameObject, false);
            if (dragObj != null)
            {
                dragObj.HitRight();
            }
            if (_hittarget != null)
            {
                _hittarget.HitRight();
            }

            rightCount++;

            // When parenting is on, the object follows its partner from then on, and its local
            // scale is set to 2 under the new parent.
            if (isSetParent)
            {
                dragObj.transform.parent = _hittarget.transform;
                dragObj.transform.localScale = new Vector3(2, 2, 2);
            }

            if (rightCount == totalAnswerCount)
            {
                Pass();
            }

            Foundation.DataCorrect++;
        }

        /// <summary>
        /// Stops and releases the input before moving to the next phase, so no drag callbacks fire
        /// during the transition.
        /// </summary>
        protected virtual void Pass()
        {
            mouseInputer.CloseInput();
            mouseInputer.Dispose();
            Next(readyParam, null);
        }

        /// <summary>
        /// Adds to the mistake count only when the object is sent back and its start position is
        /// known; a drop on empty space is not counted.
        /// </summary>
        protected virtual void Mistake(ClickResult dragObj, ClickResult _hittarget, bool _isBack)
        {
            if (_isBack)
            {
                if (dragOldPosList.IsContainsKey(dragObj.gameObject))
                {
                    Foundation.DataMistake++;
                    dragObj.transform.DOMove(dragOldPosList[dragObj.gameObject], 0.2f);
                }
            }
            if (dragObj != null)
            {
                dragObj.HitError();
            }
            if (_hittarget != null)
            {
                _hittarget.HitError();
            }
        }

        /// <summary>
        /// Switches every Collider component on the object itself; colliders on child objects are
        /// left as they are.
        /// </summary>
        protected void CollidersEnable(GameObject _obj, bool isOpen)
        {
            Collider[] cols = _obj.GetComponents<Collider>();
            for (int i = 0, count = cols.Length; i < count; i++)
            {
                cols[i].enabled = isOpen;
            }
        }

        public LayerMask pairLayerMask;

        protected int rightCount = 0;
        private bool isDrag = false;
        private Ray myRay;

        private bool isHitTarget;
        private RaycastHit myHit;
        /// <summary>
        /// Set by UpdateJudge each frame during a drag and read by OnDragEnd.
        /// </summary>
        private GameObject hitTarget;

        /// <summary>
        /// Polls the inputer every frame. The ray is rebuilt every frame, but a raycast is only
        /// made while a drag is active.
        /// </summary>
        private void Update()
        {
            if (mouseInputer != null)
            {
                mouseInputer.CheckInteracting();
            }

            myRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (!isDrag)
            {
                return;
            }

            UpdateJudge(myRay);
        }

        private void UpdateJudge(Ray _myRay)
        {
            // Only objects on pairLayerMask within 1000 units count as drop targets, so the
            // dragged object itself is ignored if it sits on another layer.
            if (Physics.Raycast(_myRay, out myHit, 1000, pairLayerMask))
            {
                hitTarget = myHit.transform.gameObject;
                isHitTarget = true;
            }
            else
            {
                hitTarget = null;
                isHitTarget = false;
            }
        }

        /// <summary>
        /// Clears the round's state and hands the position list back through Utils.Reclaim.
        /// </summary>
        protected override void Purge()
        {
            base.Purge();
            if (mouseInputer != null)
            {
                mouseInputer.Dispose();
            }
            m_AnswerList = null;
            totalAnswerCount = 0;
            rightCount = 0;

            isHitTarget = false;
            hitTarget = null;

            Utils.Reclaim(ref dragOldPosList, true, false);
        }

        /// <summary>
        /// Puts the inspector-facing flag and the drag scale back to their defaults and drops every
        /// reference.
        /// </summary>
        private void OnDestroy()
        {
            isSetParent = false;
            m_AnswerList = null;
            totalAnswerCount = 0;
            dragOldPosList = null;
            mouseInputer = null;
            readyParam = null;
            readyGamePhase = null;
            initPhase = null;
            dragScale = 1.01f;
        }
    }
}
