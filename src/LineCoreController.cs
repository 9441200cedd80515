/*
 * Turns mouse or touch drags into chains on the board and scores them. A press starts a chain with
 * the pressed shape and asks the board for its neighbours; each shape entered while the button is
 * held joins if it passes JudgeShape, gets a line drawn back to the previous one and becomes the
 * new source of neighbours. On release, Update calls LineEnd, which resets the visuals, hands
 * chains of at least removeMinNum shapes to the board and adds to the score. Releasing on the
 * pressed non-Normal shape fires its skill instead.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class LineCoreController : MonoBehaviour
{
    public LayerMask layerMask;

    public Text scoreTex;

    public Text curAddTex;

    [SerializeField]
    private BoardManager m_BoardManager;

    /// <summary>
    /// Chains shorter than this are dropped on release without removal or score.
    /// </summary>
    public int removeMinNum = 2;

    public float lineWidth = 0.5f;
    public Color lineColor = Color.blue;
    private ShapeItem perShapeItem;
    private ShapeItem curShapeItem;

    private Transform curShape;

    List<ShapeItem> curCanLineShapeItem;
    private MouseInputer mMouseInputer;

    List<ShapeItem> shapes;

    private int score = 0;

    void Start()
    {
        mMouseInputer = Singletons<MouseInputer>.Instance;
        mMouseInputer.Init(true, 3, layerMask);
        mMouseInputer.onClickObjDown = OnClickDown;
        mMouseInputer.onClickObjUp = OnClickUp;
        mMouseInputer.onEnter = OnEnter;

        shapes = new List<ShapeItem>();
    }

    /// <summary>
    /// 鼠标拖动到一个物体上
    /// </summary>
    /// <param name="obj"></param>
    private void OnEnter(GameObject obj)
    {
        if (Input.GetMouseButton(0))
        {
            if (m_BoardManager != null && obj != null)
            {
                JudgeShape(obj);
            }
            else
            {
                Debug.Log("结束");

                curShapeItem = null;
                LineEnd();
            }
        }
    }

    /// <summary>
    /// 判断拖动到的物体是否符合条件
    /// </summary>
    /// <param name="obj"></param>
    private void JudgeShape(GameObject obj)
    {
        if (obj.transform == curShape)
        {
            curShapeItem = null;
            return;
        }
        if(curShapeItem == null)
        {
            curShapeItem = obj.GetComponent<ShapeItem>();
        }
        //条件

        //1、如果是不能被选择的
        if (!curShapeItem.isActive)
        {
            curShapeItem = null;
            return;
        }

        //2、如果已经被添加过
        if (shapes.Contains(curShapeItem))
        {
            curShapeItem = null;
            return;
        }

        //3、如果不是普通类型
        if (curShapeItem.shapeItenType != ShapeItenType.Normal)
        {
            curShapeItem = null;
            return;
        }

        
        if (!curCanLineShapeItem.Contains(curShapeItem))
        {
            Debug.Log("不在可被选中范围");
            curShapeItem = null;
            return;
        }

        // Every candidate is compared with perShapeItem, the shape pressed first, so the whole
        // chain shares its shapeIndex; after a join the candidate list is rebuilt around the newly
        // added shape.
        if (curShapeItem.shapeIndex == perShapeItem.shapeIndex)
        {
            AddShape();

            curCanLineShapeItem = m_BoardManager.GetCanLineShapeItem(curShapeItem,true);
            curShapeItem = null;
        }
        else
        {
            curShapeItem = null;

        }

    }

    /// <summary>
    /// 鼠标按下开始拖动
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickDown(InputData obj)
    {
        // A new press discards any chain and candidates left from before.
        shapes?.Clear();
        curCanLineShapeItem?.Clear();

        if (m_BoardManager == null || obj.target == null)
        {
            return;
        }

        curShape = obj.target;
        perShapeItem = curShape.GetComponent<ShapeItem>();
        shapes.Add(perShapeItem);
        curCanLineShapeItem = m_BoardManager.GetCanLineShapeItem(perShapeItem,true);

    }

    /// <summary>
    /// 鼠标抬起
    /// </summary>
    /// <param name="obj"></param>
    private void OnClickUp(InputData obj)
    {
        shapes?.Clear();
        curCanLineShapeItem?.Clear();
        if (m_BoardManager == null || obj.target == null)
        {
            return;
        }

        curShape = obj.target;
        curShapeItem = curShape.GetComponent<ShapeItem>();
        // Release on a non-Normal shape: if it is the shape pressed, its skill runs and it alone
        // is handed to the board for removal.
        if (curShapeItem.shapeItenType != ShapeItenType.Normal)
        {
            if (curShapeItem == perShapeItem)
            {
                ShapeSkill(curShapeItem);
                shapes.Add(perShapeItem);
            }
            StartCoroutine(m_BoardManager.LineEnd(shapes));
        }
        curShapeItem = null;
    }

    private void ShapeSkill(ShapeItem _shape)
    {
        if (_shape.shapeItenType == ShapeItenType.Dye)
        {
            (_shape as ShapeItemDye).Dye(5);
        }
    }

    /// <summary>
    /// 添加一个物体
    /// </summary>
    private void AddShape()
    {
        curShapeItem.SetItemSortingLayer(7);
        shapes.Add(curShapeItem);
        // The line is drawn back to the previous chain entry, the first entry coming from
        // OnClickDown; sorting order 7 lifts the sprite, and its background to 6, above the other
        // shapes.
        curShapeItem.SetLineShow(shapes[shapes.Count - 2].transform.position, lineWidth, lineColor);
    }

    /// <summary>
    /// 拖动结束
    /// </summary>
    private void LineEnd()
    {
        // isResponse is false when the press began over a UI element, so such drags end without
        // clearing or scoring.
        if (!isResponse)
        {
            return;
        }
        m_BoardManager.SetShapeActiveFalse();

        int shapeCount = shapes.Count;

        for (int i = 0; i < shapeCount; i++)
        {
            // Each chain shape loses its line and gets its saved sorting orders back.
            shapes[i].ResetShapeItem();
        }

        if (shapes.Count >= removeMinNum)
        {
            StartCoroutine(m_BoardManager.LineEnd(shapes));

            //更新得分
            int addScore = 0;
            // The nth shape is worth n points, so a chain of 4 scores 1+2+3+4 = 10.
            for (int i = 0; i < shapes.Count; i++)
            {
                addScore += i + 1;
            }

            score += addScore;

            if (scoreTex != null && curAddTex != null)
            {
                scoreTex.text = score.ToString();
                curAddTex.text = " + " + addScore.ToString();

                // Shows the gain at full opacity at once, then fades it out over two seconds.
                curAddTex.DOFade(1, 0);
                curAddTex.DOFade(0, 2);
            }
            
        }

        shapes?.Clear();
        curCanLineShapeItem?.Clear();
    }

    private bool isResponse;
    private void Update()
    {
        // Release is handled before the new-press check and before CheckInteracting dispatches the
        // MouseInputer callbacks for this frame.
        if (Input.GetMouseButtonUp(0))
        {
            LineEnd();
        }

        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // Touch uses the first touch's finger id for the UI test; mouse uses the plain pointer
            // test.
            isResponse = Input.touchCount > 0
                ? !EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId)
                : !EventSystem.current.IsPointerOverGameObject();
        }

        if (mMouseInputer != null)
        {
            mMouseInputer.CheckInteracting();
        }

    }
}
