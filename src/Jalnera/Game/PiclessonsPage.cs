/*
 * Plays a picture book as a Spine page-turning animation driven by notices. Creating a book loads
 * a lesson's pages, or placeholders, and posts -1 to the video-finish notice. That handler picks
 * the next page, or a given page index, and calls PlayBookAnimation after a short timer.
 * PlayBookAnimation uses count to choose a stand, cover-turn or page-turn animation, while the
 * Complete handlers swap slot images and track the shown page. Images are changed by cloning slot
 * attachments into the custom skin that InitSpinem prepares, and the exit notice resets the book
 * and restarts auto play.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Spine;
using Spine.Unity;
using Spine.Unity.Modules.AttachmentTools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// Carries either a subtitle visibility change or new subtitle text; isSetContent decides which
    /// of the other two fields SubtitleShow reads.
    /// </summary>
    public class PicbookSubtitleNotice : Notice
    {
        public bool isShowSubtitle;
        public string subtitleContent;
        public bool isSetContent;
    }

    public class PiclessonsPage : UIPage
    {
        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        public Button testBtn;
        public Sprite bottom_bg;
        public Image test_Image;
        public CanvasGroup subtitle;
        public Text subtitleContentText;
        [SerializeField]
        private int count = 0;
        /// <summary>
        /// Cleared at the start of each turn and set by OnAnimaFinish, which returns early while it
        /// is true.
        /// </summary>
        private bool isPlay = false;

        private List<PicbookData> bookList = new List<PicbookData>();

        /// <summary>
        /// Pages of the current lesson: index 0 is the cover and index 1 the background, and auto
        /// play walks it from index 1 using bookIndex.
        /// </summary>
        private List<PicbookData> dataList = new List<PicbookData>();
        public PicbookData mLastSprite;
        public PicbookData mCurrentSprite;
        [SerializeField]
        private Transform modelSpineBook;
        [SerializeField]
        private Sprite m_AutoPic;
        [SerializeField]
        private PicbookData fengmian;
        [SerializeField]
        private PicbookData bg;
        /// <summary>
        /// Last value received with NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH: -1 means auto play,
        /// other values are page indices.
        /// </summary>
        private int resetType = -1;
        /// <summary>
        /// Next dataList index for auto play; it starts at 1 and ResetBook puts it back to 1.
        /// </summary>
        private int bookIndex = 1;

        [SerializeField]
        private SkeletonAnimation skeletonAnimation;
        /// <summary>
        /// InitSpinem sets this material and the custom skin below, and SetSpite uses both for
        /// every cloned attachment.
        /// </summary>
        private Material sourceMaterial = null;
        private Skin customSkin;
        public SkeletonDataAsset skeletonDataAsset;
        private Skeleton skeleton;
        public int currentLessons;
        /// <summary>
        /// Together with tempSp, this holds the back slot name and image that
        /// SetPerwardAndBackward's timer callback reads when it fires, not when it was scheduled.
        /// </summary>
        private string temp = string.Empty;
        int slotNameF3_1;
        bool isFirstF3;
        Sprite tempSp;
        private Spine.Slot targetSlot;
        private Spine.Attachment templateAttachment;
        private Spine.Attachment newAttachment;

        /// <summary>
        /// 创建绘本
        /// </summary>
        /// <param name="param"></param>
        void CreateBookRes(ref INotice param)
        {
            bookList.Clear();
            // The notice must be a CommonValueNotice<int> carrying the lesson id.
            CommonValueNotice<int> bookid = param as CommonValueNotice<int>;
            if (bookid.Value <= 0)
            {
                Singletons<Tester>.Instance.Log(TestLogType.Error, $"log: 非法的绘本课程id，默认给予第1课，传递的课程 id :{bookid.Value}");
                currentLessons = 1;
            }
            // If loading fails, GiveAutoRes fills dataList with 15 placeholder pages, so the empty
            // check below passes and the book is built from placeholders.
            if (Singletons<PicturebookData>.Instance.LoadOneBook(bookid.Value))
            {
                dataList = Singletons<PicturebookData>.Instance.AllPicbookRes[bookid.Value];
            }
            else
            {
                Singletons<Tester>.Instance.Log(TestLogType.Error, $"log: 获取课程对应的绘本内容失败，给予默认资源，传递的课程 id :{bookid.Value}");
                GiveAutoRes();
            }

            // With an empty list, placeholders are set and the method returns before any auto-play
            // notice is sent.
            if (dataList == null || dataList.Count == 0)
            {
                Singletons<Tester>.Instance.Log(TestLogType.Error, $"log: 根据课程id获取绘本  获取的绘本资源为空，给予默认资源，传递的课程 id :{bookid.Value}");
                GiveAutoRes();
                return;
            }
            currentLessons = bookid.Value;
            // At least two entries are needed here: index 0 becomes the cover and index 1 the
            // background.
            fengmian = dataList[0];
            bg = dataList[1];
            CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From();
            // Posting -1 to NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH starts auto play in
            // CreatePicLessonsContain; the pooled notice taken above is returned right after.
            bookid.Call(Consts.NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH, -1);
            Pooling<CommonValueNotice<int>>.To(notice);
        }

        /// <summary>
        /// 绘本数据为空时候，给予自动状态的绘本
        /// </summary>
        void GiveAutoRes()
        {
            // The cover and background are separate objects outside dataList, so dataList holds 15
            // pages that all show m_AutoPic with the text NO CONTENT.
            dataList = new List<PicbookData>();
            fengmian = new PicbookData();
            fengmian.mCardImg = m_AutoPic;
            bg = new PicbookData();
            bg.mCardImg = m_AutoPic;
            for (int i = 0; i < 15; i++)
            {
                PicbookData instance = new PicbookData();
                instance.mCardImg = m_AutoPic;
                instance.mCardContent = "NO CONTENT";
                dataList.Add(instance);
            }
        }

        protected override void Init()
        {
            base.Init();
            // InitSpinem runs before the handlers are registered because SetSpite depends on the
            // custom skin and source material it sets.
            InitSpinem();
            subtitle.alpha = 0;
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_CREATE_PICBOOK, CreateBookRes);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH, CreatePicLessonsContain);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_PICBOOK_EXIT, RemoveContainFromQueue);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_PICBOOK_LESSON_SUBTITLE, SubtitleShow);
        }

        protected override void Purge()
        {
            base.Purge();
            // Unregisters the same four handlers Init registered, then drops references and
            // reclaims the page data.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_CREATE_PICBOOK, CreateBookRes);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH, CreatePicLessonsContain);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_PICBOOK_EXIT, RemoveContainFromQueue);
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_PICBOOK_LESSON_SUBTITLE, SubtitleShow);
            testBtn = null;
            bottom_bg = null;
            test_Image = null;
            subtitle = null;
            subtitleContentText = null;
            Utils.Reclaim(ref bookList, true, true);
            mLastSprite?.Reclaim();
            mCurrentSprite?.Reclaim();
            modelSpineBook = null;
            m_AutoPic = null;
            fengmian.Reclaim();
            bg.Reclaim();
            skeletonAnimation.ClearState();
            skeletonAnimation = null;
            sourceMaterial = null;
            customSkin = null;
            skeletonDataAsset = null;
            skeleton = null;
        }

        private void SubtitleShow(ref INotice param)
        {
            var subtitleData = param as PicbookSubtitleNotice;
            // With isSetContent false only visibility changes: DOTween fades the group to alpha 1
            // over 0.3 or to 0 over 0.2, and the text is left as it is.
            if (subtitleData.isSetContent == false)
            {
                if (subtitleData.isShowSubtitle)
                {
                    subtitle.DOFade(1, 0.3f);
                }
                else
                {
                    subtitle.DOFade(0, 0.2f);
                }
            }
            else
            {
                string content = subtitleData.subtitleContent;
                // Asterisks become commas, so "Hello*Tom" shows as "Hello,Tom".
                content = content.Replace('*', ',');
                subtitleContentText.text = content;
            }
        }

        PicbookData GetOneBook(int _bookIndex)
        {
            // Reads from PicturebookData for currentLessons rather than from dataList, so
            // placeholder pages from GiveAutoRes are not used here.
            return Singletons<PicturebookData>.Instance.AllPicbookRes[currentLessons][_bookIndex];
        }

        void CreatePicLessonsContain(ref INotice param)
        {
            CommonValueNotice<int> isResetOrAuto = param as CommonValueNotice<int>;
            resetType = isResetOrAuto.Value;
            //1.判断显示重播 还是 自动播放   
            if (isResetOrAuto.Value == -1) //自动
            {
                // In auto play, a bookIndex at or past the end stops playback. Otherwise the page
                // at bookIndex is queued and bookIndex advances: after a reset, the first auto
                // page is dataList[1] and bookIndex becomes 2.
                if (bookIndex >= dataList.Count)
                {
                    Singletons<Tester>.Instance.Log(TestLogType.Error, "log: 本绘本页面全部播放");
                    return;
                }
                mCurrentSprite = dataList[bookIndex];
                bookIndex++;
                // A FramesTimer of 0.1 with one repeat delays the turn, and the return skips the
                // page-index path below.
                new FramesTimer(0.1f, 1).Start(() =>
                {
                    PlayBookAnimation();
                });
                return;
            }

            // Any other value is a page index. Cover and background are reloaded from the lesson
            // data first, then an index at or past dataList.Count is logged and ignored.
            fengmian = GetOneBook(0);
            bg = GetOneBook(1);
            if (isResetOrAuto.Value >= dataList.Count)
            {
                Singletons<Tester>.Instance.Log(TestLogType.Error, "log: 当前绘本id不存在");
                return;
            }
            mCurrentSprite = GetOneBook(isResetOrAuto.Value);
            new FramesTimer(0.1f, 1).Start(() =>
            {
                PlayBookAnimation();
            });
        }


        /// <summary>
        /// count picks the step: 0 plays the stand animation "f3", 1 turns the cover with "f1" over
        /// "fengmian"/"fengmian2", and 2 or more turn a page with "f3" over "f3_1"/"f3_2". The
        /// first three calls after a reset run these in order and leave count at 3.
        /// </summary>
        void PlayBookAnimation()
        {
            if (count == 0)
            {
                PlayStand("f3");
            }
            else
            {
                // For a turn, isPlay is cleared so OnAnimaFinish will run, and the new page image
                // goes onto "f1_1" before the animation starts.
                isPlay = false;
                SetForwardSlot("f1_1");
                if (count == 1)
                {
                    var index = skeletonAnimation.skeleton.FindSlotIndex("fengmian2");
                    skeletonAnimation.skeleton.SetSlotAttachmentToSetupPose(index);
                    SetPerwardAndBackward("f1", "fengmian", "fengmian2", 0.3f);
                }
                else if (count >= 2)
                {
                    SetPerwardAndBackward("f3", "f3_1", "f3_2", 0.2f);
                }
                // When bookIndex has passed dataList.Count the turn still plays, but count is not
                // incremented.
                if (bookIndex > dataList.Count) //最后
                {
                    return;
                }
            }
            count++;
        }

        /// <summary>
        /// Restores "f1_1" and "fengmian" to setup, puts the cover image on "fengmian" and records
        /// the cover as the last shown page. It also brings the book back to z 0 after ResetBook
        /// moved it to z 100.
        /// </summary>
        void SetFirstPage()
        {
            var index = skeletonAnimation.skeleton.FindSlotIndex("f1_1"); //还原插槽
            skeletonAnimation.skeleton.SetSlotAttachmentToSetupPose(index);
            index = skeletonAnimation.skeleton.FindSlotIndex("fengmian"); //还原插槽
            skeletonAnimation.skeleton.SetSlotAttachmentToSetupPose(index);
            SetSpite("fengmian", fengmian.mCardImg);
            mLastSprite = fengmian;
            modelSpineBook.position = new Vector3(modelSpineBook.position.x, modelSpineBook.position.y, 0);
        }

        void RemoveContainFromQueue(ref INotice param)
        {
            ResetBook();
        }

        /// <summary>
        /// 重置绘本
        /// </summary>
        void ResetBook()
        {
            // The book sits at z 100 until SetFirstPage returns it to 0; meanwhile turn state and
            // animation tracks are cleared and "fengmian" is set on track 0.
            modelSpineBook.position = new Vector3(modelSpineBook.position.x, modelSpineBook.position.y, 100);
            count = 0;
            mLastSprite = null;
            mCurrentSprite = null;
            skeletonAnimation.ClearState();
            skeletonAnimation.AnimationState.SetAnimation(0, "fengmian", false); //重置绘本
            // Cover and background images are restored from dataList[0] and dataList[1], so
            // dataList needs at least two entries here.
            fengmian.mCardImg = dataList[0].mCardImg;
            bg.mCardImg = dataList[1].mCardImg;
            bookIndex = 1;
            isFirstF3 = false;
            //1.当是自动时，自动重播
            if (resetType == -1)
            {
                CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From();
                // In auto mode the reset restarts auto play with -1; after a click it continues in
                // auto mode with -1.
                notice.Call(Consts.NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH, -1);
                Pooling<CommonValueNotice<int>>.To(notice);
            }
            //2.当是点击触发 恢复默认保留上一个背景
            else
            {
                CommonValueNotice<int> notice = Pooling<CommonValueNotice<int>>.From();
                notice.Call(Consts.NOTICE_GAME_PICBOOK_LESSONS_VEDIO_FINISH, -1);
                Pooling<CommonValueNotice<int>>.To(notice);
            }
        }

        /// <summary>
        /// Plays a one-shot animation on track 0 and clears all tracks when it completes;
        /// OnTransAnimaOver removes itself, so each play's handler runs once.
        /// </summary>
        public void PlayAnima(string _animName)
        {
            skeletonAnimation.AnimationState.ClearTracks();
            var trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, _animName, false);
            trackEntry.Complete += OnTransAnimaOver;
        }

        void OnTransAnimaOver(Spine.TrackEntry trackEntry)
        {
            trackEntry.Complete -= OnTransAnimaOver;
            skeletonAnimation.AnimationState.ClearTracks();
        }
        /// <summary>
        /// Turns a page. The front slot goes back to setup and then shows the previous page
        /// (mLastSprite) while the animation plays on track 0. After _duration, "f2_2" and the back
        /// slot receive the background image. mLastSprite must be set, which SetFirstPage does once
        /// the cover is shown.
        /// </summary>
        private void SetPerwardAndBackward(string _animName, string _perSlotName, string _backSlotName, float _duration)
        {
            var index = skeletonAnimation.skeleton.FindSlotIndex(_perSlotName); //还原插槽
            skeletonAnimation.skeleton.SetSlotAttachmentToSetupPose(index);
            skeletonAnimation.AnimationState.ClearTracks();
            var trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, _animName, false);
            trackEntry.Complete += OnAnimaFinish;
            SetSpite(_perSlotName, mLastSprite.mCardImg);
            temp = _backSlotName;
            tempSp = bg.mCardImg;
            new FramesTimer(_duration, 1).Start(() =>
            {
                SetSpite("f2_2", bg.mCardImg); //因为一开始将f2_2置为bg,因此翻书动画播放时候直接还原覆盖,bg不再出现
                SetSpite(temp, tempSp);
            });
        }

        void SetForwardSlot(string _forwardSlot)
        {
            // mCurrentSprite must already have been chosen by CreatePicLessonsContain.
            SetSpite(_forwardSlot, mCurrentSprite.mCardImg);
        }

        private void OnAnimaFinish(Spine.TrackEntry trackEntry)
        {
            trackEntry.Complete -= OnAnimaFinish;
            // isPlay is set at the end, so this runs only once per turn until PlayBookAnimation
            // clears it again.
            if (isPlay) return;
            //当是一页一页翻时候
            if (count == 1)
            {
                //最后一页 f3_2不再出现 直接设置默认数据f3_1
                var index = skeletonAnimation.skeleton.FindSlotIndex("f3_2"); //还原插槽
                skeletonAnimation.skeleton.SetSlotAttachmentToSetupPose(index);
                Debug.Log("finish f1");
                PlayStand("f3_1");
            }
            else if (count >= 2) //没有第三种情况
            {
                PlayStand("f3_1");
            }
            // The page just turned in becomes the image the next turn shows on its front slot.
            mLastSprite = mCurrentSprite;
            isPlay = true;
        }

        /// <summary>
        /// Restores "f1_1", clears tracks, plays _animName once with OnStandOver attached, and
        /// covers the image slots with the background. "f2_2" is covered only when count is 0,
        /// which is before the first stand animation.
        /// </summary>
        public void PlayStand(string _animName)
        {
            var index = skeletonAnimation.skeleton.FindSlotIndex("f1_1"); //还原插槽
            skeletonAnimation.skeleton.SetSlotAttachmentToSetupPose(index);
            skeletonAnimation.AnimationState.ClearTracks();
            var trackEntry = skeletonAnimation.AnimationState.SetAnimation(0, _animName, false);
            trackEntry.Complete += OnStandOver;
            /// 将有图片的部分全部置为bg 此时防止画面在动画播放之前就可以看到下一页图片
            SetSpite("f3_2", bg.mCardImg);
            if (count == 0)
            {
                SetSpite("f2_2", bg.mCardImg);
            }
        }

        private void OnStandOver(Spine.TrackEntry trackEntry)
        {
            trackEntry.Complete -= OnStandOver;

            // PlayBookAnimation raises count to 1 right after starting "f3", so when that first
            // stand animation completes this handler normally sees count 1 and sets up the cover.
            if (count == 0)
            {
                skeletonAnimation.AnimationState.SetAnimation(1, "fengmian", false);
            }
            else if (count == 1)
            {
                // Track 1 plays "fengmian" on top of track 0 while the cover slots are restored.
                skeletonAnimation.AnimationState.SetAnimation(1, "fengmian", false);
                var index = skeletonAnimation.skeleton.FindSlotIndex("f1_1"); //还原插槽
                skeletonAnimation.skeleton.SetSlotAttachmentToSetupPose(index);
                index = skeletonAnimation.skeleton.FindSlotIndex("fengmian"); //还原插槽
                skeletonAnimation.skeleton.SetSlotAttachmentToSetupPose(index);
                SetSpite("f1_1", fengmian.mCardImg);
                // After the cover image is placed on "f1_1", SetFirstPage finishes the cover setup
                // after a 0.1 FramesTimer.
                new FramesTimer(0.1f, 1).Start(() =>
                {
                    SetFirstPage();
                });
            }
        }

        /// <summary>
        /// Takes the first material of the first atlas asset for remapped attachments and installs
        /// a custom skin. The skin is created once and kept across calls, so attachments set by
        /// SetSpite resolve through it.
        /// </summary>
        void InitSpinem()
        {
            skeleton = skeletonAnimation.Skeleton;
            sourceMaterial = skeletonAnimation.SkeletonDataAsset.atlasAssets[0].materials[0];
            customSkin = customSkin ?? new Skin("custom skin");
            skeleton.SetSkin(customSkin);
            isFirstF3 = false;
        }

        /// <summary>
        /// Coroutine form of SetSpite: it does the same slot swap in its first step and then yields
        /// one frame; a missing attachment ends it at once.
        /// </summary>
        IEnumerator SetSpineEnum(string _targetSlotName, Sprite _sprite, System.Action action)
        {
            string targetSlotName = _targetSlotName;
            skeleton = skeletonAnimation.Skeleton;
            targetSlot = skeleton.FindSlot(targetSlotName);
            if (targetSlot != null)
            {
                int visorSlotIndex = targetSlot.Data.Index;
                templateAttachment = targetSlot.Attachment;
                if (templateAttachment == null)
                {
                    yield break;
                }
                newAttachment = templateAttachment.GetRemappedClone(_sprite, sourceMaterial,true,true,false); 
                customSkin.SetAttachment(visorSlotIndex, templateAttachment.Name, newAttachment);
                skeleton.SetAttachment(targetSlotName, templateAttachment.Name);
                action?.Invoke();
            }
            yield return null;
        }

        /// <summary>
        /// Swaps a slot's image by cloning the slot's current attachment with the new sprite and
        /// sourceMaterial. The clone is stored in customSkin under the same slot index and name,
        /// then set active by name. A missing slot or a slot without an attachment changes nothing,
        /// and action runs only on success.
        /// </summary>
        void SetSpite(string _targetSlotName, Sprite _sprite, System.Action action = null)
        {
            string targetSlotName = _targetSlotName;
            skeleton = skeletonAnimation.Skeleton;
            targetSlot = skeleton.FindSlot(targetSlotName);
            if (targetSlot != null)
            {
                int visorSlotIndex = targetSlot.Data.Index;
                templateAttachment = targetSlot.Attachment;
                if (templateAttachment == null)
                {
                    return;
                }
                newAttachment = templateAttachment.GetRemappedClone(_sprite, sourceMaterial,true,true,false);
                customSkin.SetAttachment(visorSlotIndex, templateAttachment.Name, newAttachment);
                newAttachment = null;
                skeleton.SetAttachment(targetSlotName, templateAttachment.Name);
                action?.Invoke();
            }
        }
    }

}
