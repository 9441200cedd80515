/*
 * Lays out a horizontal strip of cards inside a content rect, using either video entries or plain
 * image cards built from the sprites in the item parameters. Cards sit 15 units apart starting
 * from the left edge, and the content rect is widened to fit them. The item's own height is set to
 * one card's height, and then the base IItem setup runs.
 */
namespace Jalnera.Game
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SlideItem : IItem
    {
        [SerializeField] private RectTransform m_ContentRect;
        [SerializeField] private VideoEntry m_VideoEntry;
        [SerializeField] private Image m_CardEntry;
        private VideoEntry[] mVideos;

        public override void Init(ItemInfoParam param)
        {
            if (param.IsVideo)
            {
                // Creates one video entry per sprite by copying the template. Each entry reads its
                // size in InitEntry, which has to happen before Parent and Position2D are used.
                mVideos = new VideoEntry[param.EntryItems.Length];
                for (int i = 0; i < mVideos.Length; i++)
                {
                    mVideos[i] = Object.Instantiate(m_VideoEntry);
                    mVideos[i].InitEntry(param.EntryItems[i], null);
                    mVideos[i].Parent = m_ContentRect;
                    // Positions are card centers: with a width of 100, the cards land at 50, 165
                    // and 280.
                    mVideos[i].Position2D =
                        new Vector2(mVideos[i].Width / 2 + i * (15 + mVideos[i].Width), 0);
                }

                // Content width is n cards plus (n-1) gaps. For example, 3 cards of width 100 give
                // 330. An empty entry list leaves the size as it is.
                if (mVideos.Length > 0)
                {
                    m_ContentRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0,
                        (mVideos[0].Width + 15) * mVideos.Length - 15);
                    (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                        mVideos[0].Height);
                }
            }
            else
            {
                // Keeps the last card created, and its size stands in for every card when the
                // content is sized.
                RectTransform imgTr = null;
                for (int i = 0; i < param.EntryItems.Length; i++)
                {
                    Image temp = Object.Instantiate(m_CardEntry);
                    temp.sprite = param.EntryItems[i];

                    imgTr = temp.transform as RectTransform;
                    // Scale and rotation are reset after parenting so that the copy matches the
                    // content rect's space.
                    imgTr.SetParent(m_ContentRect);
                    imgTr.localScale = Vector3.one;
                    imgTr.localRotation = Quaternion.identity;
                    // Uses the same center spacing as the video branch, based on each image's own
                    // rect width.
                    imgTr.anchoredPosition =
                        new Vector2(imgTr.rect.width / 2 + i * (15 + imgTr.rect.width), 0);
                }

                // Null only when there are no sprites; the sizes are then left as they are.
                if (imgTr != null)
                {
                    m_ContentRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0,
                        (imgTr.rect.width + 15) * (param.EntryItems.Length) - 15);
                    (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                        imgTr.rect.height);
                }
            }

            base.Init(param);
        }
    }
}
