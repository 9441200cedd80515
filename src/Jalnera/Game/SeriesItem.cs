/*
 * Represents one positioned entry in a series list, showing a sprite and a text. It exposes its
 * RectTransform's anchored position, size and parent as properties, plus a stored Default value.
 * Init must run before X, Y or Position2D are used, because those read the cached RectTransform
 * directly. Width and Height fetch it themselves and return 0 when the transform is not a
 * RectTransform. SeriesData holds a header sprite and a name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{

    public sealed class SeriesItem : MonoBehaviour
    {
        [SerializeField]
        private Image m_Image;

        [SerializeField]
        private Text m_Content;

        private RectTransform mRectTrans;

        public void Init()
        {
            mRectTrans = transform as RectTransform;
        }

        public Sprite ItemSprite { set => m_Image.sprite = value; }

        public string Content { set => m_Content.text = value; }

        public float X
        {
            get => mRectTrans.anchoredPosition.x;

            set
            {
                // anchoredPosition is a struct copy, so the edited copy must be assigned back for
                // the change to take effect.
                var pos = mRectTrans.anchoredPosition;
                pos.x = value;
                mRectTrans.anchoredPosition = pos;
            }
        }

        public float Y
        {
            get => mRectTrans.anchoredPosition.y;

            set
            {
                var pos = mRectTrans.anchoredPosition;
                pos.y = value;
                mRectTrans.anchoredPosition = pos;
            }
        }

        public float Default { get; set; }

        public float Width
        {
            get
            {
                if (mRectTrans == null)
                    mRectTrans = transform as RectTransform;
                if (mRectTrans != null)
                    return mRectTrans.rect.width;
                return 0;
            }
        }

        public float Height
        {
            get
            {
                if (mRectTrans == null)
                    mRectTrans = transform as RectTransform;

                if (mRectTrans != null)
                    return mRectTrans.rect.height;
                else
                    return 0;
            }
        }
        public Vector2 Position2D { get => mRectTrans.anchoredPosition; set => mRectTrans.anchoredPosition = value; }

        public Transform Parent
        {
            set
            {
                // Passing false keeps the local position and size instead of preserving the world
                // position. The scale is then reset to one.
                transform.SetParent(value, false);
                transform.localScale = Vector3.one;
            }
        }
    }

    public class SeriesData : ISeriesData
    {
        public Sprite Header { get; set; }

        public string Name { get; set; }
    }
}
