/*
 * Wraps a mask Image and its material so callers can toggle raycast blocking, reorder the mask
 * among its siblings and drive how strong it is. Setting MaskAlpha writes the material's alpha and
 * maps the same value onto the shader float _Size. Start begins with the mask fully transparent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    public class UIMask : MonoBehaviour
    {
        [SerializeField]
        private Material m_MaskMat;
        [SerializeField]
        private Image m_Image;

        public bool IsRaycast
        {
            get
            {
                // Whether the mask image blocks clicks to UI behind it.
                return m_Image.raycastTarget;
            }
            set
            {
                m_Image.raycastTarget = value;
            }
        }

        public int SiblingIndex
        {
            get
            {
                return transform.GetSiblingIndex();
            }
            set
            {
                transform.SetSiblingIndex(value);
            }
        }

        private Color mTmp;

        public float MaskAlpha
        {
            get
            {
                return m_MaskMat.color.a;
            }
            set
            {
                mTmp = m_MaskMat.color;
                mTmp.a = value;
                m_MaskMat.color = mTmp;
                // _Size follows alpha linearly over 0..2.6 after clamping: 0.5 gives 1.3, and any
                // value above 1 gives 2.6.
                m_MaskMat.SetFloat("_Size", Mathf.Lerp(0, 2.6f, Mathf.Clamp01(value)));
            }
        }

        public Color MaskColor
        {
            get { return m_MaskMat.color; }
            set { m_MaskMat.color = value; }
        }


        void Start()
        {
            // Starting at 0 gives both a transparent color and a _Size of 0.
            MaskAlpha = 0;
        }

        public void SetAsLastSibling()
        {
            transform.SetAsLastSibling();
        }
    }
}
