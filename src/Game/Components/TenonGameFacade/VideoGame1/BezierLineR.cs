/*
 * Samples a chain of cubic Bezier curves, defined by scene transforms, into the LineRenderer every
 * frame. When number key 1 is pressed, it spawns a copy of the cell prefab at each sampled vertex.
 * Update redraws through DrawCurve first, so the spawn step reads back the vertices of the current
 * frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 单线光滑贝塞尔曲线
/// </summary>
namespace Game.Components.TenonGameFacade.VideoGame1
{
    [RequireComponent(typeof(LineRenderer))]
    public class BezierLineR : MonoBehaviour
    {

        //曲线段数
        public int SEGMENT_COUNT = 11;
        //控制点，每3个为1条曲线
        public Transform[] controlPoints;

        public LineRenderer lineRenderer;

        //曲线条数
        private int curveCount;



        //创建存储的切片
        public GameObject cell;
        //切片的父物体
        public Transform cellParent;

        void Start()
        {
            if (!lineRenderer)
            {
                lineRenderer = GetComponent<LineRenderer>();
            }
            // Set only once, here. Curve i uses points 3i to 3i+3, so neighbouring curves share an
            // endpoint: 7 points give 2 curves, over indexes 0–3 and 3–6.
            curveCount = controlPoints.Length / 3;
        }
        void Update()
        {
            DrawCurve();

            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                int lineCountTime = lineRenderer.positionCount;


                List<Vector3> listClick = new List<Vector3>();
                for (int i = 0; i < lineCountTime; i++)
                {
                    listClick.Add(lineRenderer.GetPosition(i));
                }
                Debug.Log("点记录完毕");

                for (int i = 0; i < listClick.Count; ++i)
                {
                    GameObject obj = GameObject.Instantiate(cell);
                    // Z is forced to 0; assigning parent on the next line keeps this world
                    // position.
                    obj.transform.position = new Vector3(listClick[i].x, listClick[i].y, 0);
                    obj.transform.parent = cellParent;
                    obj.name = "S";
                    if (i == listClick.Count - 1)
                    {
                        //最后一个点
                        obj.name = "EE";
                    }
                }
                Debug.Log("点创建完毕");

            }
        }

        void DrawCurve()
        {
            //画每条曲线
            for (int i = 0; i < curveCount; i++)
            {
                //每条曲线的分段构成了曲线
                for (int j = 1; j <= SEGMENT_COUNT; j++)
                {
                    // j starts at 1, so with the default 11 segments t runs from 1/11 to 11/11 and
                    // the point at t = 0 is never written; each curve adds SEGMENT_COUNT vertices.
                    float t = (float)j / (float)SEGMENT_COUNT;
                    int nodeIndex = i * 3;   //4个点一条曲线
                    //求贝塞尔曲线上的点
                    Vector3 pixel = CalculateCubicBezierPoint(t, controlPoints[nodeIndex].position,
                        controlPoints[nodeIndex + 1].position, controlPoints[nodeIndex + 2].position,
                        controlPoints[nodeIndex + 3].position);
                    //更改LineRender中的顶点
                    lineRenderer.SetVertexCount(i * SEGMENT_COUNT + j);
                    // The vertex count grows by one before each write so the index stays in range:
                    // curve 1 with j = 1 sets the count to 12 and writes index 11.
                    lineRenderer.SetPosition(i * SEGMENT_COUNT + (j - 1), pixel);
                }
            }
        }

        Vector3 CalculateCubicBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            // The weights (1-t)³, 3(1-t)²t, 3(1-t)t² and t³ sum to 1; at t = 0.5 they are 0.125,
            // 0.375, 0.375 and 0.125.
            float u = 1 - t;
            float tt = t * t;
            float uu = u * u;
            float uuu = uu * u;
            float ttt = tt * t;
            Vector3 p = p0 * (uuu) + (3f * uu * t) * p1 + (3f * u * tt) * p2 + ttt * p3;
            return p;
        }
    }
}
