/*
 * Drives one card in a song slider. InitItem fills the card from a SongMenuData entry, and its two
 * buttons either start the song or open a purchase page. Two scale tweens grow or shrink the card.
 * Init must run before the other methods because it caches the default background sprite and wires
 * both buttons.
 */
using DG.Tweening;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.SDK;
using UnityEngine;
using UnityEngine.UI;
    namespace Jalnera.Game{
    public class ChildSongItem : SlideUnit{
        public int indexId;
        [SerializeField] private Image m_BgColor;
        [SerializeField] private Image m_Alphabet;
        [SerializeField] private Image m_AnimalImage;
        [SerializeField] private Button m_SuggestBuyBtn;
        [SerializeField] private Button m_StartSongButton;
        [SerializeField] private Text m_SongNmaeText;
        [SerializeField] private RectTransform m_RectTF;
        [SerializeField] private GameObject m_BgSpineObj;
        [SerializeField] private AnimationCurve m_ItemCurve;
        [SerializeField] private float m_ToBigTime = 0.2f;
        [SerializeField] private float m_ToSmallTime = 0.1f;
        Vector2 mNewScale = new Vector2(1.2f, 1.2f);
        private int mPointId;
        private string mABName;
        private string mIDName;
        private string mSubAssetName;
        private Sprite mAssetSprite;
        private Tween tween;

        public override void Init(){
            base.Init();
            m_BgSpineObj.SetActive(false);
            mAssetSprite = m_BgColor.sprite;
            m_StartSongButton.onClick.AddListener(OnStartSong);
            m_SuggestBuyBtn.onClick.AddListener(OpenSuggestBuyPage);
        }

        /// <summary>
        /// Replaces the running scale tween with a grow to 1.2 over m_ToBigTime, shaped by
        /// m_ItemCurve. The background animation object is switched on only after the grow
        /// completes.
        /// </summary>
        public void ShowBgSpineAni(){
            tween.Pause();
            tween = null;
            tween = m_RectTF.DOScale(new Vector3(1.2f, 1.2f, 1.2f), m_ToBigTime).SetEase(m_ItemCurve).OnComplete(() => {
                m_BgSpineObj.SetActive(true);
            });
        }

        /// <summary>
        /// Hides the background animation at once, then shrinks the card back to scale 1 over
        /// m_ToSmallTime without the curve.
        /// </summary>
        public void CloseBgSpineAni(){
            m_BgSpineObj.SetActive(false);
            tween.Pause();
            tween = null;
            tween = m_RectTF.DOScale(Vector3.one, m_ToSmallTime);
        }


        public void InitItem(ref SongMenuData menuItemData){
            // UnLook both shows the purchase button and disables the start button, so a card
            // offers one path or the other.
            m_SuggestBuyBtn.gameObject.SetActive(menuItemData.UnLook);
            m_StartSongButton.interactable = !menuItemData.UnLook;
            this.mPointId = menuItemData.PointId;

            this.indexId = menuItemData.IndexId;

            transform.name = this.indexId.ToString();
            // For point id 27, the entry's image becomes the background at white tint and the
            // alphabet sprite fills the animal slot. Any other id restores the cached default
            // background, tints it with ItemBgColor and puts the image in the animal slot.
            if(mPointId == 27){
                this.m_BgColor.color = Color.white;
                this.m_BgColor.sprite = menuItemData.ImageSprite;
                this.m_AnimalImage.sprite = menuItemData.AlphabetSprite;
            } else{
                this.m_BgColor.sprite = mAssetSprite;
                this.m_BgColor.color = menuItemData.ItemBgColor;
                this.m_AnimalImage.sprite = menuItemData.ImageSprite;
            }

            this.m_Alphabet.sprite = menuItemData.AlphabetSprite;

        }

        private void OnStartSong(){
            // IsClick is cleared before the emit, so further taps do nothing until it is set
            // again.
            if(IsClick){

                IsClick = false;
                IOCManager.Emit<int>("SetSelectedSongId", mPointId, "GetIntNotice", "");
            }
        }

        private void OpenSuggestBuyPage(){
            SDKManager.Instance.GetSDK<ITalkingDataSDK>().OnEvent("从儿歌跳转到购买课时", null);
            ViewLoader.CheckUpdateAndOpenView("ui_suggest_buy_page", "SuggestBuyPage", null, true, null);
        }

    }
}
