/*
 * Renders one level entry in the lessons page list. UpdateContent takes a LessonViewItemData and
 * stores its level, unlock flag and opened flag. It then loads a background sprite named after the
 * level, fills the title text through SetTitle and shows a learned/total lesson count taken from
 * the missions proxy. Start also fills the count for levels up to 2, subscribes ResetMarks to the
 * level-item-click notice and wires the button to ClickLevel; OnDestroy undoes both and reclaims
 * the view process. ClickLevel passes the level to the callback from the data only when the level
 * is opened, clicking is allowed and the network check passes.
 */
using Jalnera.Applications.UI;
using Jalnera.Applications.View;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class LessonLevelItemRender : MonoBehaviour, IPageListItemRenderer, IViewProcessable
    {
        //课程title 大标题
        public Text title;
        public Text title_up;
        public Text title_down;

        //课程desc 副标题
        public Text desc;

        //本level下lesson总数
        public Text lessonNum;
        public Text level;

        //按钮
        public Button Btn;

        //item背景图片
        public Image bg;

        //区分title模式
        public GameObject titleMult;
        //未解锁时显示的图片
        public GameObject comingSoon;
        //当前所在题目
        public GameObject curreMark;
        //推荐字样
        public GameObject tuijianMark;
        //关闭时候的水印
        public GameObject closeMark;

        /// <summary>
        /// Assigned from the item data in UpdateContent and invoked directly by ClickLevel, so it
        /// has to be set before the button can fire.
        /// </summary>
        public ClickLevelItem ClickCallFunc;
        public LessonViewItemData mDataSource = null;

        /// <summary>
        /// 当前item对应的Level
        /// </summary>
        public int LevelData
        {
            get;
            private set;
        }
        public ViewProcessComponent ItemViewProcess
        {
            get { return m_ItemViewProcess; }
        }

        /// <summary>
        /// Gates ClickLevel; UpdateContent sets it from the data's unlock flag, and ClickEnable
        /// sets it again.
        /// </summary>
        [SerializeField] bool m_CanClick = false;
        [SerializeField] ViewProcessComponent m_ItemViewProcess;

        /// <summary>
        /// Copied from isLevelOpened. Zero means closed: closeMark is shown, the button is
        /// disabled, the count is cleared and ClickLevel returns early.
        /// </summary>
        private int isCurreOpened;
        /// <summary>
        /// Copied from recommendMarkVisible; only the value 1 turns on the recommend and current
        /// marks.
        /// </summary>
        private int isTuojian;


        private void Start()
        {
            //初始化lessonNums
            var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            var data = proxy.GetCourseCountInfoByLevel(LevelData);

            // Only levels 2 and below get their count here; UpdateContent sets or clears the count
            // on its own, based on the opened flag.
            if (LevelData <= 2)
            {
                int total = data.total;
                int learned = data.learned;
                // For example, 3 learned of 10 gives "3/10", with only the learned part wrapped by
                // SetTextColor.
                lessonNum.text = learned.ToString().SetTextColor("ff0000") + "/" + total.ToString();
            }

            NoticeManagerExtensions.AddNotice(Consts.NOTICE_LESSON_LEVEL_ITEM_CLICK, ResetMarks);
            Btn.onClick.AddListener(this.ClickLevel);
        }

        private void OnDestroy()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LESSON_LEVEL_ITEM_CLICK, ResetMarks);
            Btn.onClick.RemoveAllListeners();

            //销毁组件依赖的内存
            m_ItemViewProcess.Reclaim();
            mDataSource = null;
        }

        public void ResetPosition()
        {
            (transform as RectTransform).anchoredPosition = Vector3.zero;
        }

        public void ClickEnable()
        {
            // Reads mDataSource, so UpdateContent must have run first; ShowItemRenderers calls
            // this on every level renderer.
            m_CanClick = mDataSource.isLevelUnlock;
        }
        public void ClickDisenable()
        {
        }


        private void ClickLevel()
        {
            // A closed level ignores clicks before the unlock and network checks are even reached.
            if (isCurreOpened == 0)
                return;

            if (!m_CanClick || NetDistributer.CheckAndPromptDisconnect())
            {
                return;
            }

            ClickCallFunc(this.LevelData);

        }

        public void UpdateContent(IItemData data)
        {
            // The as-cast gives null for any other data type, and the next line dereferences it,
            // so only LessonViewItemData may be passed.
            LessonViewItemData itemData = data as LessonViewItemData;
            mDataSource = itemData;
            SetBgImg(itemData.level);

            // Hides both marks first so a recycled renderer carries none over from its previous
            // data; the end of this method turns them on again if needed.
            ResetItems();
            m_CanClick = itemData.isLevelUnlock;
            ClickCallFunc = itemData.onLevelItemClick;
            LevelData = itemData.level;
            isCurreOpened = itemData.isLevelOpened;
            isTuojian = itemData.recommendMarkVisible;

            //未开启关卡 显示关闭水印
            closeMark.SetActive(isCurreOpened == 0);

            // Reads closeMark's own state, so the button is interactable exactly when the level is
            // opened.
            Btn.interactable = !closeMark.activeSelf;

            //设置item label
            SetTitle(ref itemData);

            //更新课程数
            var proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            var data1 = proxy.GetCourseCountInfoByLevel(LevelData);

            if (isCurreOpened > 0)
            {
                int total = data1.total;
                int learned = data1.learned;

                lessonNum.text = learned.ToString().SetTextColor("ff0000") + "/" + total.ToString();
            }
            else
            {
                lessonNum.text = string.Empty;
            }

            /// 以下属性串联
            /// 1.最后更新level 对应的课程数量label
            /// 2.显示 推荐标记
            /// 3.显示 已打开关卡 的 当前题目 标记
            tuijianMark.SetActive(isTuojian == 1);
            // Both marks follow the recommend flag here; a later ResetMarks notice or
            // ShowItemRenderers can turn curreMark off on its own.
            curreMark.SetActive(isTuojian == 1);
        }

        private void SetTitle(ref LessonViewItemData itemData)
        {
            // Type 1 uses the single title line and hides the two-line group. Type 2 shows
            // titleMult with upper and lower lines, each coloured from its own bit value. Any
            // other type leaves the texts unchanged.
            switch (itemData.titleType)
            {
                case 1:
                    titleMult.SetActive(false);
                    title.text = itemData.levelTitle2;
                    title.color = ColorParser.BitToColorNoAlpha(itemData.titleColorBit);
                    desc.text = itemData.levelDesc2;
                    title_up.text = "";
                    title_down.text = "";
                    break;
                case 2:
                    titleMult.SetActive(true);
                    title.text = "";
                    title_up.text = itemData.levelTitle2;
                    title_down.text = itemData.levelTitleWrapDown;
                    title_up.color = ColorParser.BitToColorNoAlpha(itemData.titleColorBit);
                    title_down.color = ColorParser.BitToColorNoAlpha(itemData.subTitleColorBit);
                    desc.text = itemData.levelDesc2;
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Every subscribed renderer clears its current mark when the level-item-click notice
        /// fires; the recommend mark stays as it is.
        /// </summary>
        public void ResetMarks(ref Framework.Interfaces.INotice param)
        {
            curreMark.SetActive(false);
        }

        private void ResetItems()
        {
            curreMark.SetActive(false);
            tuijianMark.SetActive(false);
        }

        /// <summary>
        /// 根据levelID 更新 Level_item背景图片
        /// </summary>
        /// <param name="levelId"></param>
        private void SetBgImg(int levelId)
        {
            string subName = string.Empty;
            subName += "level_item_";
            // Level 3, for example, gives the sprite name "level_item_3", looked up in the
            // lessons-page bundle.
            subName = subName.Append(levelId.ToString());
            bg.sprite = GetSprite(Consts.GetUIABName("ui_lessons_page", true), subName);
        }

        /// <summary>
        /// 获取需要加载的关卡item背景
        /// </summary>
        /// <param name="abName"></param>
        /// <param name="subName"></param>
        /// <returns></returns>
        private Sprite GetSprite(string abName, string subName)
        {
            return Framework.Tools.Singletons<Framework.Managers.AssetBundlesManager>.Instance.
                GetAsset<Sprite>(abName, subName);
        }
    }
}
