/*
 * Builds two interleaved grids of brick images from two template RectTransforms and reveals them
 * row by row as a scale-up transition. CreateTransfer must run first: it lays out both grids and
 * fills brickList with their rows, taking one row from each grid in turn. InitBrick shrinks every
 * brick to zero and reapplies the theme sprites. StartTransfer then grows a starting row and,
 * every 0.1 seconds, one row above it and one below it until the list runs out. The theme is read
 * from a data proxy on enable and selects sprites by matching themeId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;

public class BrickTransfer : MonoBehaviour
{
    //记录最初显示的那一行索引
    public Vector2 listLine = new Vector2(10, 8);

    /// <summary>
    /// 砖块左上角位置
    /// </summary>
    public RectTransform startPos;

    /// <summary>
    /// 砖块1
    /// </summary>
    public RectTransform brick_1;

    /// <summary>
    /// 砖块2
    /// </summary>
    public RectTransform brick_2;

    /// <summary>
    /// Rows of both grids, interleaved: entry 2k is row k of the first grid and entry 2k+1 is row k
    /// of the second, so the count is twice the rows per grid.
    /// </summary>
    [HideInInspector] public List<GameObject> brickList;
    [HideInInspector] public Image[] brick_1_image;
    [HideInInspector] public Image[] brick_2_image;

    [HideInInspector] public GameObject brick_1_g;

    [HideInInspector] public GameObject brick_2_g;

    public List<BrickTheme> brickThemes;

    /// <summary>
    /// 是否播放出现动画
    /// </summary>
    public bool isAnimShow = true;

    public Image bg;

    private ProxyEnMissions mProxyEnMissions;
    private Vector2 size;

    /// <summary>
    /// Diagonal of one brick, used as the spacing between bricks and between rows; a 100 by 100
    /// brick gives about 141.42.
    /// </summary>
    private float diagonal;

    private FramesTimer m_FramesTimer;

    private int curLine;


    /// <summary>
    /// Number of steps taken away from curLine; each step reveals rows curLine + index and curLine
    /// - index.
    /// </summary>
    private int index;

    private int initLine;

    /// <summary>
    /// 是否最后一块了
    /// </summary>
    private bool isEnd;
    private void OnEnable()
    {
        mProxyEnMissions = 208.GetDataProxy<ProxyEnMissions>();
        if (mProxyEnMissions != null)
        {
            SetBrickSprite(mProxyEnMissions.VideoGameTheme);
        }
       
    }

    public void CreateTransfer()
    {
        brickList = new List<GameObject>();

        size = brick_1.sizeDelta;

        //勾股定理求砖块砖块对角线长度
        diagonal = Mathf.Sqrt(size.x * size.x + size.y * size.y);

        //销毁上次生成的砖块结构
        if (brick_1_g != null)
        {
            DestroyImmediate(brick_1_g);
        }

        if (brick_2_g != null)
        {
            DestroyImmediate(brick_2_g);
        }

        brick_1_g = CreateBrick(brick_1);
        brick_2_g = CreateBrick(brick_2);

        // Shifting the second grid by half a diagonal on both axes places its bricks between those
        // of the first grid.
        brick_2_g.transform.localPosition = new Vector3(diagonal / 2, diagonal / 2, 0);

        brick_1_image = brick_1_g.GetComponentsInChildren<Image>();
        brick_2_image = brick_2_g.GetComponentsInChildren<Image>();

        //添加到行队列
        for (int i = 0; i < brick_1_g.transform.childCount; i++)
        {
            brickList.Add(brick_1_g.transform.GetChild(i).gameObject);
            brickList.Add(brick_2_g.transform.GetChild(i).gameObject);
        }
    }

    private GameObject CreateBrick(RectTransform _brick)
    {
        //创建一个gameObject用于添加组件
        GameObject brick = new GameObject(_brick.name + "_Go");
        brick.transform.parent = transform;
        brick.transform.localPosition = Vector3.zero;
        brick.transform.localScale = Vector3.one;

        //还有一行假brick 这样设置方便整体移动一行
        GameObject horizontal = new GameObject("h");
        horizontal.transform.parent = brick.transform;
        horizontal.transform.position = new Vector3(0, startPos.position.y, startPos.position.z);
        horizontal.transform.localScale = Vector3.one;
        //创建第一行 
        for (int i = 0; i < listLine.x; i++)
        {
            //位置安排
            Vector3 pos = new Vector3(startPos.anchoredPosition.x + diagonal * (i + 1), startPos.anchoredPosition.y);
            RectTransform brickItem = Instantiate(_brick, horizontal.transform);
            brickItem.anchoredPosition = new Vector2(pos.x, 0);
        }

        //创建列 
        for (int i = 0; i < listLine.y; i++)
        {
            //位置安排
            Vector3 pos = new Vector3(0, startPos.anchoredPosition.y + diagonal * (i + 1));
            // Cloning the filled row copies all of its bricks; clone i sits at startPos's anchored
            // y plus diagonal times (i + 1), so together with the first row the grid ends with
            // listLine.y + 1 rows.
            GameObject line = Instantiate(horizontal, brick.transform);
            line.transform.localPosition = pos;
        }


        return brick;
    }

    /// <summary>
    /// Checks only the first brick of the first row; InitBrick treats this as the sign that every
    /// brick is already hidden, and in that case returns early without reapplying the theme sprite.
    /// </summary>
    public bool IsZero { get { return brickList[0].transform.GetChild(0).localScale == Vector3.zero; } }

    public void InitBrick()
    {
        if (IsZero) return;
        for (int i = 0, Count = brickList.Count; i < Count; i++)
        {
            GameObject line = brickList[i];
            for (int j = 0, ChildCount = line.transform.childCount; j < ChildCount; j++)
            {
                line.transform.GetChild(j).localScale = Vector3.zero;
            }
        }
        if (mProxyEnMissions != null)
        {
            SetBrickSprite(mProxyEnMissions.VideoGameTheme);
        }

    }

    public void SetBrickSprite(int _curTheme)
    {
        Sprite sprite1 = null;
        Sprite sprite2 = null;

        if (bg != null && isAnimShow)
        {
            bg.DOFade(0, 0);
        }

        for (int i = 0; i < brickThemes.Count; i++)
        {
            // Themes are matched on the string form of the number; when several match, the last
            // one wins, and when none match both sprites stay null and are assigned as null.
            if (brickThemes[i].themeId == _curTheme.ToString())
            {
                sprite1 = brickThemes[i].brick_1_spr;
                sprite2 = brickThemes[i].brick_2_spr;
                if (bg != null)
                {
                    bg.sprite = sprite1;
                }
            }
        }

        if (brick_1_image != null && brick_2_image != null)
        {
            for (int i = 0; i < brick_1_image.Length; i++)
            {
                brick_1_image[i].sprite = sprite1;
            }

            for (int i = 0; i < brick_2_image.Length; i++)
            {
                brick_2_image[i].sprite = sprite2;
            }
        }
    }

    /// <summary>
    /// brickList must already be filled and _initLine must be a valid row index, because that row
    /// is animated at once; _time and _brickComplete go to a new FramesTimer, and the background
    /// fades in over _time after 0.2 seconds.
    /// </summary>
    public void StartTransfer(float _time, Action _brickComplete, int _theme, int _initLine = 5)
    {
        index = 0;
        m_FramesTimer = new FramesTimer(_time, 1, false);
        m_FramesTimer.Start(_brickComplete);

        if (bg != null)
        {
            bg.DOFade(1, _time).SetDelay(0.2f);
        }

        initLine = _initLine;
        curLine = initLine;
        LineScaleAnim(curLine);
        StartCoroutine(StartNext());
    }

    /// <summary>
    /// 动画一行，里面的所有方块都会执行动画
    /// </summary>
    /// <param name="line"></param>
    private void LineScaleAnim(int line)
    {
        GameObject lineGo = brickList[line];
        for (int j = 0, ChildCount = lineGo.transform.childCount; j < ChildCount; j++)
        {
            // Each brick tweens from its current scale to 1 over 0.2 seconds, so a visible grow
            // needs InitBrick to have shrunk it first.
            lineGo.transform.GetChild(j).DOScale(1, 0.2f).OnComplete(AnimComplete);
        }
    }

    IEnumerator StartNext()
    {
        index++;
        yield return new WaitForSeconds(0.1f);
        NextAnim(true);
        NextAnim(false);
        // Trace with 18 rows and curLine 5: step 1 reveals rows 6 and 4, and step 5 reveals 10 and
        // 0; after that only upward rows appear, up to step 12 which reveals 17. Steps go on until
        // index passes 17, and NextAnim skips the out-of-range rows.
        if (index <= brickList.Count - 1)
        {
            StartCoroutine(StartNext());
            isEnd = index == brickList.Count - 1;
        }
    }

    /// <summary>
    /// 下一行动画，这边做了上下交替的动画
    /// </summary>
    /// <param name="isUp"></param>
    private void NextAnim(bool isUp)
    {
        int nextLine = isUp ? curLine + index : curLine - index;
        if (isUp && nextLine <= brickList.Count - 1)
        {
            LineScaleAnim(nextLine);
        }

        if (!isUp && nextLine >= 0)
        {
            LineScaleAnim(nextLine);
        }
    }


    private void AnimComplete()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless the TEST_START_BRICK_TRANSFER symbol
    /// is defined.
    /// </summary>
    [System.Diagnostics.Conditional("TEST_START_BRICK_TRANSFER")]
    private void TestStartTransferByMouseButton()
    {
        if (Input.GetMouseButtonDown(0))
        {
            StartTransfer(0, null, 1);
        }
    }
}
