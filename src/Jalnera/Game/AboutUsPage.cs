/*
 * Builds the about-us page once, in Init. One image per configured sprite is cloned from a
 * template and sized to its sprite. The images are stacked top to bottom with no gaps, and the
 * content rect is sized to their total height. The QR code image is then moved onto the last
 * background and given a sprite generated from a fixed address.
 */
using UnityEngine;
using UnityEngine.UI;


using Jalnera.Applications;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class AboutUsPage : UIPage
    {
        [SerializeField]
        private Sprite[] m_BgSprites = null;
        [SerializeField]
        private Image m_QRCodeImage = null;

        [SerializeField]
        private RectTransform m_Content = null;
        [SerializeField]
        private Image m_BgTemplate = null;

        protected override void Init()
        {
            base.Init();

            // At least one sprite is required, because the layout below reads the first and the
            // last spawned image.
            Image[] SpawnBgs = new Image[m_BgSprites.Length];
            for (int i = 0; i < m_BgSprites.Length; i++)
            {
                SpawnBgs[i]= Instantiate(m_BgTemplate);
                SpawnBgs[i].transform.SetParent(m_Content);
                SpawnBgs[i].transform.localScale = Vector3.one;
                SpawnBgs[i].sprite = m_BgSprites[i];
                SpawnBgs[i].SetNativeSize();
            }

            // y is each image's anchored position. It starts at minus half the first height and
            // steps down by half the current height plus half the next, so neighbouring images
            // touch. For example, heights 400 and 600 give -200 and -700.
            float y = - (SpawnBgs[0].transform as RectTransform).rect.height / 2;
            for(int i = 0; i < SpawnBgs.Length; i++)
            {
                RectTransform reTrans = SpawnBgs[i].transform as RectTransform;
                reTrans.anchoredPosition = new Vector2(0, y);
                if(i + 1 < SpawnBgs.Length)
                {
                    y -= (SpawnBgs[i + 1].transform as RectTransform).rect.height / 2 + reTrans.rect.height / 2;
                }
            }

            // Adding the last half height moves y to the bottom edge, so -y is the full stack
            // height used as the content height from the top. For example, -700 - 300 gives -1000,
            // a height of 1000.
            y -= (SpawnBgs[SpawnBgs.Length - 1].transform as RectTransform).rect.height / 2;
            m_Content.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, -y);

            // Parented to the last background, so its offset is measured from that image and it
            // scrolls with it.
            m_QRCodeImage.transform.SetParent(SpawnBgs[SpawnBgs.Length - 1].transform);
           (m_QRCodeImage.transform as RectTransform).anchoredPosition = new Vector2(-250, 349);
            // The encoded texture is read as a 256 by 256 region with a bottom-left pivot.
            m_QRCodeImage.sprite = Sprite.Create(QRcodeUtil.EncodeToQRcode("https://mp.weixin.qq.com/mp/profile_ext?action=home&__biz=YOUR_ACCOUNT_ID&scene=124#wechat_redirect", Color.black),
                new Rect(Vector2.zero, Vector2.one * 256), Vector2.zero);
        }
    }
}
