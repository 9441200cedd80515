/*
 * Defines a board shape: its type, match index, cell position, sprites, collider and connecting
 * line. BoardManager creates it through InitShape and tracks it by shapePos; the chain controller
 * lifts, highlights and links it, while SetColor and ResetShapeItem restore the colour and sorting
 * orders captured in Start. EnterAnim, DestroyShape and ChangeSprite are empty hooks here for
 * subclasses.
 */
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;
using Spine.Unity;

public enum ShapeItenType
{
    Normal,
    Dye
}

public class ShapeItem : MonoBehaviour
{
    public ShapeItenType shapeItenType = ShapeItenType.Normal;

    public int shapeIndex = 0;

    public SpriteRenderer shapeSprite;

    public SpriteRenderer shapeBg;

    public SkeletonAnimation shapeAnimSpin;

    public BoxCollider shapeCollider;

    public bool isActive = false;

    public Vector2 shapePos;

    public List<Sprite> shapeSprites;

    private LineRenderer mLineRenderer;
    private Color bgColor;

    //行动前层级
    private int bgLayerBak;
    private int shapeLayerBak;

    protected MouseInputer mMouseInputer;
    protected BoardManager mBoardManager;
    private void Awake()
    {
        // The sprite starts squashed to zero width, so the shape stays invisible until InitShape
        // is called with isShow true.
        shapeSprite.transform.localScale = new Vector3(0, 1, 1);
    }

    void Start()
    {
        mMouseInputer = Singletons<MouseInputer>.Instance;
        mLineRenderer = GetComponent<LineRenderer>();
        bgColor = shapeBg.color;
        bgLayerBak = shapeBg.sortingOrder;
        shapeLayerBak = shapeSprite.sortingOrder;
    }

    public virtual void InitShape(BoardManager _boardManager, Transform _parent, bool _isLeapMove, float _fallSpeed, AnimationCurve _fallCurve, Vector2 _size,bool isShow)
    {
        SetBoardManager(_boardManager);
        transform.parent = _parent;
        SetShapeColliderSize(_size);
        if (_isLeapMove)
        {
            // From() makes the shape start 5 units above its spawn point and fall onto it over
            // _fallSpeed.
            transform.DOMoveY(transform.position.y + 5, _fallSpeed).From().SetEase(_fallCurve);
        }
        if (isShow)
        {
            shapeSprite.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 入场动画
    /// </summary>
    public virtual void EnterAnim()
    {
      
    }

    public void SetShapeItemPos(Vector2 _pos)
    {
        shapePos = _pos;
    }

    public void SetShapeItemPos(int _x, int _y)
    {
        shapePos = new Vector2(_x, _y);
    }

    public void SetBoardManager(BoardManager _boardManager)
    {
        mBoardManager = _boardManager;
    }

    public void SetItemSortingLayer(int _layer)
    {
        shapeSprite.sortingOrder = _layer;
        // The background always sits one order below the sprite.
        shapeBg.sortingOrder = _layer - 1;
    }

    public void SetShapeColliderSize(Vector2 _size)
    {
        shapeCollider.size = _size;
    }

    public void SetColor(Color _color)
    {
        // White works as a reset value: it restores the background colour captured in Start
        // instead of tinting white.
        if (_color == Color.white)
        {
            _color = bgColor;
        }
        shapeBg.color = _color;
    }

    public virtual void DestroyShape(UnityAction callback)
    {
    }

    public void SetLineShow(Vector3 prePos, float lineWidth, Color lineColor)
    {
        // Each call draws a single two-point segment from the previous chain shape to this one.
        mLineRenderer.positionCount = 2;
        mLineRenderer.startColor = lineColor;
        mLineRenderer.endColor = lineColor;
        mLineRenderer.startWidth = lineWidth;
        mLineRenderer.endWidth = lineWidth;

        mLineRenderer.SetPosition(0, prePos);
        mLineRenderer.SetPosition(1, transform.position);
    }

    public virtual void ChangeSprite(int _index)
    {

    }

    public virtual void ResetShapeItem()
    {
        // Hides the chain line by dropping its points to zero and restores the sorting orders
        // saved in Start.
        if(mLineRenderer != null)
            mLineRenderer.positionCount = 0;

        if (shapeBg != null && shapeSprite != null)
        {
            shapeBg.sortingOrder = bgLayerBak;
            shapeSprite.sortingOrder = shapeLayerBak;
        }
    }
}
