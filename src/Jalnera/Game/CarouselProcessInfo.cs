/*
 * Holds the inspector references for one carousel progress icon: a normal and a highlight sprite,
 * the Image that shows them, its RectTransform and the grid layout that arranges the icons. Only
 * the two sprites can be replaced at runtime, and the other references are read-only. Dispose
 * clears every reference held here but destroys none of the objects.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    [Serializable]
    public class CarouselProcessInfo : IDispose
    {
        [SerializeField] private Sprite m_IconNormal = null;
        [SerializeField] private Sprite m_IconHightLight = null;
        [SerializeField] private Image m_IconImageRender = null;
        [SerializeField] private RectTransform m_IconRectTran = null;
        [SerializeField] private GridLayoutGroup m_IconRectLayoutGroup = null;
        public void Dispose()
        {
            m_IconNormal = null;
            m_IconHightLight = null;
            m_IconImageRender = null;
            m_IconRectTran = null;
            m_IconRectLayoutGroup = null;
        }
        public Image IconImageRender
        {
            get { return m_IconImageRender; }
        }
        public RectTransform IconRectTran
        {
            get { return m_IconRectTran; }
        }
        public GridLayoutGroup IconRectLayoutGroup
        {
            get { return m_IconRectLayoutGroup; }
        }
        public Sprite IconHightLight
        {
            get { return m_IconHightLight; }
            set { m_IconHightLight = value; }
        }
        public Sprite IconNormal
        {
            get { return m_IconNormal; }
            set { m_IconNormal = value; }
        }
    }
}
