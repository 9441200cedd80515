/*
 * Tags a GameObject with a ShapeId set in the Inspector, readable as the enum or as its integer
 * value; the enum can also be reassigned.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 形状标记
    /// </summary>
    public class ShapeTypeComponent : UnityEngine.MonoBehaviour
    {
        [SerializeField]
        private ShapeId m_ShapeID;

        public int ShapeIDInt//提供外部访问形状id标记 供引导使用
        {
            get { return (int)m_ShapeID; }
        }

        public ShapeId ShapeIDEnum//提供外部访问形状id标记
        {
            get { return m_ShapeID; }
            set { m_ShapeID = value; }
        }
    }

}
