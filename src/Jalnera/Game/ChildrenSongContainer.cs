/*
 * Carousel of song items moved by buttons or by horizontal swipes. Each step tweens every item
 * into its neighbour's position, scale and rotation, wraps the item at one end around to the
 * other, and rotates the songItems array to match, so the array order follows the screen order.
 * Both buttons stay disabled while a step runs and are enabled again once the item rotations
 * finish; Update also uses that state to ignore swipes. A step count above 1 repeats the step from
 * its completion callback with a shorter duration.
 */
using DG.Tweening;
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 唱段父节点
    /// 生成与层级控制
    /// </summary>
    public class ChildrenSongContainer : MonoBehaviour
    {
        /// <summary>
        /// 加快动画速度
        /// </summary>
        public float timeScale = TIME_SCALE_FAST;
        /// <summary>
        /// These are tween durations in seconds: TIME_SCALE_SLOW, 0.2, is the shorter one and is
        /// used when steps are chained, while TIME_SCALE_FAST, 0.7, is used for single steps.
        /// </summary>
        const float TIME_SCALE_SLOW = 0.2f;
        const float TIME_SCALE_FAST = 0.7f;

        /// <summary>
        /// 唱段集合
        /// </summary>
        public ChildSongItem[] songItems;

        /// <summary>
        /// leftBtn steps through RightAnimation and rightBtn through LeftAnimation (see Start);
        /// leftBtn.interactable also marks whether a step is running.
        /// </summary>
        public Button leftBtn;
        public Button rightBtn;
        public Button backBtn;

        /// <summary>
        /// 点击范围
        /// </summary>
        private Vector2 mRange = new Vector2(-150f, 150f);

        /// <summary>
        /// 配置表
        /// </summary>
        public AdmirePrelusionConfig childrenConfig;

        /// <summary>
        /// Counts the item rotation tweens finished in the current step; it reaches ItemsIndexMax
        /// when all of them are done.
        /// </summary>
        int mIndex = 0;
        /// <summary>
        /// Pointer x in screen pixels at press and at release; both are reset to 0 after each
        /// release.
        /// </summary>
        float mStartPositionX = 0f;
        float mEndPositionX = 0f;
        /// <summary>
        /// Local x of the last item at Start; items leave or enter at -mMovableMax, and the last
        /// slot sits at mMovableMax.
        /// </summary>
        float mMovableMax = 0f;
        /// <summary>
        /// Pose of the last slot, captured before a left step so the item leaving at index 0 can be
        /// snapped into it.
        /// </summary>
        Vector3 mCenterPos;//中间曲子位置
        Vector3 mCenternAngles;//中间曲子角度
        Vector3 mCenterScale;//中间曲子缩放
        Transform mCenterTF;

        int ItemsIndexMax { get; set; }

        private void Awake()
        {

        }
        void Start()
        {
            leftBtn.onClick.AddListener(RightAnimation);
            rightBtn.onClick.AddListener(LeftAnimation);
            backBtn.onClick.AddListener(BackChildrenSongPage);

            // mMovableMax is read from the last item's starting position before any step moves it.
            ItemsIndexMax = songItems.Length - 1;
            Transform tf = songItems[ItemsIndexMax].transform;
            mMovableMax = tf.localPosition.x;//获取曲子2Position.x
        }


        void Update()
        {
            // While a step runs, only the press position is recorded and releases are ignored.
            if(!leftBtn.interactable)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    mStartPositionX = Input.mousePosition.x;
                }
                return;
            }

            if (Input.GetMouseButtonUp(0))
            {
                mEndPositionX = Input.mousePosition.x;
                float offsetPositionX = mEndPositionX - mStartPositionX;
                mEndPositionX = 0f;
                mStartPositionX = 0f;

                // Drags shorter than 150 pixels either way count as taps and move nothing.
                if (offsetPositionX > mRange.x && offsetPositionX < mRange.y)
                    return;
                // The offset is cast to int before dividing, and each further 400 pixels adds a
                // step: 900 gives 2 and RightAnimation(3), 200 gives RightAnimation(1), and -500
                // gives -1 and LeftAnimation(2).
                int times = (int)offsetPositionX / 400;
                if (offsetPositionX > 0)
                {
                    RightAnimation(times + 1);
                }
                else
                {
                    LeftAnimation(-times + 1);
                }
                
            }
            // Checked after the release, so a press in the same frame starts the next drag.
            if (Input.GetMouseButtonDown(0))
            {
                mStartPositionX = Input.mousePosition.x;               
            }
        }
        private void SetChildrenSongContainer()
        {
            IOCManager.Emit(ICommand.SET_CHILDREN_SONG_CONTAINER, this, "GetChildrenSongContainerNotice", "");
        }

        private void BackChildrenSongPage()
        {
            this.Appoints<INotice>(ICommand.OPEN_MAIN_BGM, NoticeEnum.NOTICE);

            ClosePage();
        }
        private void ClosePage()
        {
            IOCManager.Emit(ICommand.CLOSE_SONG_MENU, true, "GetBoolNotice", "");
            FinessECS.SearchComponent<AppFSMComponent>(NameEnum.APP_FSM).
          TransferToNextState = ApplicationStateNames.MAINEST;
        }
        [RegisterNotification(NoticeEnum.CLOSE_SONG_MENU, true)]
        private void CloseSongMenu(ref INotice param)
        {
            ClosePage();
        }

        void LeftAnimation()
        {
            LeftAnimation(0);
        }

        void RightAnimation()
        {
            RightAnimation(0);
        }
        private void OnTFComplete()
        {
            mIndex++;
        }

        private void ChangeMessage(int cen)
        {
            // Snaps the item that slid out at index 0 into the last slot's pose, enables the
            // buttons if every rotation has finished, rotates the array left, then chains any
            // remaining steps.
            songItems[0].transform.localEulerAngles = mCenternAngles;//角度
            songItems[0].transform.localPosition = mCenterPos;
            songItems[0].transform.localScale = mCenterScale;
            if (mIndex == songItems.Length - 1)
            {
                leftBtn.interactable = true;
                rightBtn.interactable = true;
            }
            ChangeIndexFromLeft();
            if (cen > 1)
            {
                LeftAnimation(cen - 1);
            }
        }

        private void ChangeIndexFromRight()
        {
            // Rotates the array right by one: [A,B,C] becomes [C,A,B].
            int mid = songItems.Length - 1;
            ChildSongItem tempItemLeft = songItems[mid];
            for (int i = mid; i > 0; i--)
            {
                songItems[i] = songItems[i - 1];
            }
            songItems[0] = tempItemLeft;
        }

        private void ChangeIndexFromLeft()
        {
            // Rotates the array left by one: [A,B,C] becomes [B,C,A].
            int mid = songItems.Length - 1;
            ChildSongItem tempItemLeft = songItems[0];
            for (int i = 0; i < mid; i++)
            {
                songItems[i] = songItems[i + 1];
            }
            songItems[mid] = tempItemLeft;
        }

        void LeftAnimation(int index)
        {
            // Steps toward lower indexes: item i tweens to item i-1's pose, item 0 slides to
            // -mMovableMax, and on completion ChangeMessage wraps it to the end and
            // CHANGE_SONGITEM_VIEW_SELECTED is emitted with 1. An index n above 1 gives n steps; 0
            // or 1 gives one step.
            SetTimeScaleByItemIndex(index);
            LeftAndRightButtonDisabled();
            UpdateCenterTFAndDatas();
            UpdateItemsPositionByPreiv();

            songItems[0].transform.DOLocalMoveX(-mMovableMax, timeScale).
                OnComplete(() =>
                {
                    ChangeMessage(index);
                    IOCManager.Emit(ICommand.CHANGE_SONGITEM_VIEW_SELECTED, 1, "GetIntNotice", "");
                });
        }

        public void RightAnimation(int index)
        {
            // Steps toward higher indexes: the last item jumps to -mMovableMax and becomes index
            // 0, each item i tweens to item i+1's pose, and the new last item slides to x =
            // mMovableMax. The array is rotated before the pose capture and the tweens, so their
            // targets come from the shifted order.
            SetTimeScaleByItemIndex(index);
            MoveRightestItemToFirst();
            ChangeIndexFromRight();
            LeftAndRightButtonDisabled();
            UpdateCenterTFAndDatas();//更新最中间曲子
            UpdateItemsPositionByNext();

            songItems[ItemsIndexMax].transform.DOLocalMoveX(mMovableMax, timeScale).
                OnComplete(() =>
                {
                    // Chains the remaining steps; the buttons come back once every rotation of
                    // this step has finished.
                    if (index > 1)
                    {
                        RightAnimation(index - 1);
                    }
                    if (mIndex == ItemsIndexMax)
                    {
                        LeftAndRightButtonEnabled();
                    }
                });
        }

        private void SetTimeScaleByItemIndex(int index)
        {
            if (index > 1)
            {
                timeScale = TIME_SCALE_SLOW;
                return;
            }
            timeScale = TIME_SCALE_FAST;
        }

        private void MoveRightestItemToFirst()
        {
            int mid = songItems.Length - 1;
            songItems[mid].transform.localPosition = new Vector3(-mMovableMax, 0, 0);//统一为r的坐标
            // A right step emits CHANGE_SONGITEM_VIEW_SELECTED with -1, where a left step emits 1.
            IOCManager.Emit(ICommand.CHANGE_SONGITEM_VIEW_SELECTED, -1, "GetIntNotice", "");
        }

        private void LeftAndRightButtonDisabled()
        {
            leftBtn.interactable = false;
            rightBtn.interactable = false;
        }

        private void LeftAndRightButtonEnabled()
        {
            leftBtn.interactable = true;
            rightBtn.interactable = true;
        }

        private void UpdateCenterTFAndDatas()
        {
            // Captures the pose at the last index before any tween of this step changes it.
            mCenterTF = songItems[ItemsIndexMax].transform;
            mCenterPos = mCenterTF.localPosition;
            mCenternAngles = mCenterTF.localEulerAngles;//方向
            mCenterScale = mCenterTF.localScale;
        }

        private void UpdateItemsPositionByNext()
        {
            // Resets the rotation counter for this step; the loop starts ItemsIndexMax rotation
            // tweens, so with five items mIndex reaches 4.
            mIndex = 0;
            ChildSongItem item;
            ChildSongItem targetItem;
            Transform itemTF;
            Transform targetItemTF;
            for (int i = 0; i < ItemsIndexMax; i++)
            {
                SetItemPosition(i, i + 1, out item, out targetItem, out itemTF, out targetItemTF);

            }
        }

        private void UpdateItemsPositionByPreiv()
        {
            mIndex = 0;
            ChildSongItem item;
            ChildSongItem targetItem;
            Transform itemTF;
            Transform targetItemTF;
            for (int i = ItemsIndexMax; i > 0; i--)
            {
                SetItemPosition(i, i - 1, out item, out targetItem, out itemTF, out targetItemTF);

            }
        }

        private void SetItemPosition(int index, int targetIndex,
            out ChildSongItem item, out ChildSongItem targetItem,
            out Transform itemTF, out Transform targetItemTF)
        {
            item = songItems[index];
            targetItem = songItems[targetIndex];
            itemTF = item.transform;
            targetItemTF = targetItem.transform;
            // The target pose is read when the tweens start, so later moves in the same step do
            // not change it; each rotation's completion increments mIndex.
            itemTF.DOLocalMove(targetItemTF.localPosition, timeScale);//位设置到原来曲子1
            itemTF.DOScale(targetItemTF.localScale, timeScale);//缩放
            Vector3 eulerAngles = targetItemTF.localEulerAngles;
            Vector3 dd = new Vector3(eulerAngles.x, eulerAngles.y, eulerAngles.z);
            itemTF.DOLocalRotate(dd, timeScale).OnComplete(() => OnTFComplete());//方向2（0,0,135）
        }
    }
}
