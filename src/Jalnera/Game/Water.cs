/*
 * Simulates and draws a water surface as a row of spring columns. InitWater allocates the
 * per-column arrays and rests the water at the bottom level. While StartUpdate is in effect, each
 * frame applies the spring force to every column, spreads height differences to neighbours over
 * eight passes, and redraws the LineRenderer. WaterHeight moves the whole object, while the column
 * heights are offsets drawn on top of it.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 过场水面：一排弹簧水柱组成的水面，Splash 给某一根水柱一个速度，波浪随弹簧与相邻水柱的牵引向两边传开。
    /// 水位（WaterHeight）与透明度（WaterAlpha）由过场页面逐帧设置；只在 StartUpdate 与 EndUpate 之间模拟。
    /// </summary>
    public class Water : MonoBehaviour
    {
        [SerializeField]
        private LineRenderer m_Surface;
        [SerializeField]
        private SpriteRenderer m_Body;
        [SerializeField, Range(4, 200)]
        private int m_ColumnCount = 40;
        [SerializeField]
        private float m_Width = 20f;
        [SerializeField]
        private float m_Stiffness = 0.02f;
        [SerializeField]
        private float m_Damping = 0.04f;
        [SerializeField]
        private float m_Spread = 0.05f;
        [SerializeField]
        private float m_SplashScale = 0.01f;

        /// <summary>
        /// These hold each column's height offset and velocity, both zero at rest. All four arrays
        /// share length m_ColumnCount from InitWater and stay null until it runs.
        /// </summary>
        private float[] mHeights;
        private float[] mVelocities;
        /// <summary>
        /// Scratch space for one spreading pass: the pull each column exerts on its left and right
        /// neighbours.
        /// </summary>
        private float[] mLeftDeltas;
        private float[] mRightDeltas;
        private float mDeepZ;
        private float mBottom;
        private bool mIsUpdating;

        /// <summary>
        /// 水面跟随的父节点（如主摄像机），保持本地坐标
        /// </summary>
        public Transform Parent
        {
            get { return transform.parent; }
            set { transform.SetParent(value, false); }
        }

        public bool IsVisable
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        /// <summary>
        /// 水位（本地 y）
        /// </summary>
        public float WaterHeight
        {
            get { return transform.localPosition.y; }
            set
            {
                Vector3 pos = transform.localPosition;
                pos.y = value;
                transform.localPosition = pos;
            }
        }

        /// <summary>
        /// 水面与水体的透明度
        /// </summary>
        public float WaterAlpha
        {
            set
            {
                // Values outside 0 to 1 are clamped, so 1.5 sets full opacity.
                float alpha = Mathf.Clamp01(value);
                if (m_Surface != null)
                {
                    Color start = m_Surface.startColor;
                    start.a = alpha;
                    m_Surface.startColor = start;
                    Color end = m_Surface.endColor;
                    end.a = alpha;
                    m_Surface.endColor = end;
                }
                if (m_Body != null)
                {
                    Color color = m_Body.color;
                    color.a = alpha;
                    m_Body.color = color;
                }
            }
        }

        /// <summary>
        /// deepZ 为水面离父节点的深度，bottom 为最低水位（top 最高水位由过场页面自己控制）；水面静止于最低水位
        /// </summary>
        public void InitWater(float deepZ, float bottom, float top)
        {
            mDeepZ = deepZ;
            mBottom = bottom;
            mHeights = new float[m_ColumnCount];
            mVelocities = new float[m_ColumnCount];
            mLeftDeltas = new float[m_ColumnCount];
            mRightDeltas = new float[m_ColumnCount];
            // Calling InitWater again reallocates the arrays, so a new m_ColumnCount takes effect
            // and any running wave is lost.
            ResetWater();
        }

        public void StartUpdate()
        {
            mIsUpdating = true;
        }

        public void EndUpate()
        {
            mIsUpdating = false;
        }

        /// <summary>
        /// 给随机一根水柱一个竖直速度（正值向上）
        /// </summary>
        public void Splash(float velocity)
        {
            if (mVelocities == null)
            {
                return;
            }
            // Random.Range with int bounds excludes the upper one, so any column from 0 to Length
            // - 1 can be hit; a velocity of 50 with the default scale adds 0.5.
            mVelocities[Random.Range(0, mVelocities.Length)] += velocity * m_SplashScale;
        }

        /// <summary>
        /// 水面静止、不透明，回到最低水位
        /// </summary>
        public void ResetWater()
        {
            // Before InitWater has run, this still moves the object (using zero depth and bottom)
            // and sets the alpha, but draws nothing.
            transform.localPosition = new Vector3(0f, mBottom, mDeepZ);
            if (mHeights != null)
            {
                for (int i = 0; i < mHeights.Length; i++)
                {
                    mHeights[i] = 0f;
                    mVelocities[i] = 0f;
                }
                DrawSurface();
            }
            WaterAlpha = 1f;
        }

        private void Update()
        {
            if (!mIsUpdating || mHeights == null)
            {
                return;
            }
            int count = mHeights.Length;
            for (int i = 0; i < count; i++)
            {
                // This is a damped spring toward 0, stepped once per frame with no deltaTime
                // factor, so m_Stiffness and m_Damping are per-frame amounts. With height 1,
                // velocity 0 and the default values, the force is -0.02, leaving velocity -0.02
                // and height 0.98.
                float force = -m_Stiffness * mHeights[i] - m_Damping * mVelocities[i];
                mVelocities[i] += force;
                mHeights[i] += mVelocities[i];
            }
            // A few passes let each wave pull its neighbours, so it travels along the surface.
            for (int pass = 0; pass < 8; pass++)
            {
                // All pulls are computed from this pass's heights before any height changes, so
                // the result does not depend on the loop's direction.
                for (int i = 0; i < count; i++)
                {
                    // Column 0 has no left neighbour and the last column has no right one, so
                    // mLeftDeltas[0] and mRightDeltas[count - 1] are never used.
                    if (i > 0)
                    {
                        mLeftDeltas[i] = m_Spread * (mHeights[i] - mHeights[i - 1]);
                        mVelocities[i - 1] += mLeftDeltas[i];
                    }
                    if (i < count - 1)
                    {
                        mRightDeltas[i] = m_Spread * (mHeights[i] - mHeights[i + 1]);
                        mVelocities[i + 1] += mRightDeltas[i];
                    }
                }
                // A worked pass with spread 0.05 and heights 0, 1, 0: the middle column gives 0.05
                // to each side and receives -0.05 from each, ending at 0.05, 0.9, 0.05.
                for (int i = 0; i < count; i++)
                {
                    if (i > 0)
                    {
                        mHeights[i - 1] += mLeftDeltas[i];
                    }
                    if (i < count - 1)
                    {
                        mHeights[i + 1] += mRightDeltas[i];
                    }
                }
            }
            DrawSurface();
        }

        private void DrawSurface()
        {
            if (m_Surface == null)
            {
                return;
            }
            int count = mHeights.Length;
            m_Surface.positionCount = count;
            // With the inspector floor of 4 columns, count - 1 is never zero; 40 columns over
            // width 20 give steps of about 0.513 from x = -10 to x = 10.
            float step = m_Width / (count - 1);
            float left = -m_Width * 0.5f;
            for (int i = 0; i < count; i++)
            {
                m_Surface.SetPosition(i, new Vector3(left + step * i, mHeights[i], 0f));
            }
        }
    }
}
