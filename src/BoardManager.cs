/*
 * Lays out a grid of tiles and shapes, removes finished chains, refills empty cells and reshuffles
 * when no move is left. Start waits a frame, closes input and builds the grid row by row;
 * ShapeEnter then plays entry animations and runs the first solvability check. After a chain,
 * LineEnd waits for every destroy callback, SupplementShape pulls shapes down or spawns new ones,
 * and CheckCanRemoveShape opens input only if its search finds three linked shapes sharing a
 * shapeIndex, otherwise ReputBoard swaps pieces and checks again. shapeItems maps cells to shapes
 * and is kept in step with each shape's shapePos.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using UnityEngine;

using Random = UnityEngine.Random;

public class BoardManager : MonoBehaviour
{
    public GameObject tile;
    public List<ShapePool> shapeItemPool = new List<ShapePool>();

    public int xSize;
    public int ySize;

    /// <summary>
    /// Used as the duration of fall and refill tweens and as the pause before each refill and
    /// solvability check.
    /// </summary>
    public float shapeFallSpeed = 0.3f;
    /// <summary>
    /// A removed chain of at least this many shapes leaves a Dye shape behind; with 5, a chain of 4
    /// leaves none.
    /// </summary>
    public int dyeShowCondition = 5;

    /// <summary>
    /// Cell spacing for the layout, collider size of every shape, and the per-cell height used when
    /// spawning above a column.
    /// </summary>
    public Vector2 boardSize;

    /// <summary>
    /// Indexed [x, y], with higher y placed higher in world space when boardSize.y is positive;
    /// null marks an empty cell for SupplementShape to fill.
    /// </summary>
    public ShapeItem[,] shapeItems;
    public GameObject[,] tileItems;

    public AnimationCurve fallCurve;
    /// <summary>
    /// Adds the four diagonal cells to every neighbour lookup, for player chains and the
    /// solvability check alike.
    /// </summary>
    public bool isInclined = false;

    private Transform boardParentTF;
    private Transform shapeParentTF;

    private Jalnera.Framework.Cores.Interacters.MouseInputer mMouseInputer;

    private int curItemAnimPlayedNum = 0;

    /// <summary>
    /// Result slot that the recursive CheckUpShape writes and SupplementShape reads and clears.
    /// </summary>
    private ShapeItem itemShape = null;
    private ShapeItem preItem;

    private List<ShapeItem> curCanShape = null;
    private bool isCanRemove = false;

    void Start()
    {
        mMouseInputer = Singletons<MouseInputer>.Instance;

        StartCoroutine(CreateBoard(boardSize.x, boardSize.y));
    }

    private IEnumerator CreateBoard(float xOffset,float yOffset)
    {
        // Yielding a frame lets every other Start in the scene, including the one that initialises
        // the shared MouseInputer, run before input is closed.
        yield return null;
        mMouseInputer.CloseInput();

        GameObject boardParent = new GameObject("boardParent");
        boardParentTF = boardParent.transform;
        boardParentTF.parent = gameObject.transform;

        GameObject shapeparent = new GameObject("shapeParent");

        shapeParentTF = shapeparent.transform;
        shapeParentTF.parent = gameObject.transform;

        shapeItems = new ShapeItem[xSize, ySize];
        tileItems = new GameObject[xSize, ySize];

        float startX = transform.position.x;
        float startY = transform.position.y;

        for (int y = 0; y < ySize; y++)
        {
            for (int x = 0; x < xSize; x++)
            {
                // Cell (x, y) sits at the board origin plus boardSize times its index: with
                // boardSize (1.2, 1.2), cell (2, 3) is 2.4 right and 3.6 up.
                Vector3 pos = new Vector3(startX + xOffset * x, startY + yOffset * y, 0);
                GameObject oriTile = Instantiate(tile, pos, Quaternion.identity);
                oriTile.transform.parent = boardParent.transform;

                tileItems[x, y] = oriTile;

                // Initial shapes fall in from 5 units above with their sprite hidden, 0.1 right of
                // the tile; rows appear 0.07 seconds apart.
                ShapeItem oriShapeItem = CreateShapeItem(ShapeItenType.Normal, pos + new Vector3(0.1f,0,0),true,false);
                oriShapeItem.SetShapeItemPos(x, y);

                oriShapeItem.name += x.ToString() + y.ToString();
                shapeItems[x, y] = oriShapeItem;
            }
            yield return new WaitForSeconds(0.07f);
        }
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(ShapeEnter());
    }

    private IEnumerator ShapeEnter()
    {
        // Entry animations run column by column from right to left, 0.05 seconds apart, and the
        // first solvability check follows the last column.
        for (int x = xSize-1; x >=0; x--)
        {
            for (int y = 0; y < ySize; y++)
            {
                shapeItems[x, y].EnterAnim();
            }
            yield return new WaitForSeconds(0.05f);
        }
        CheckCanRemoveShapeMethod();
    }

    /// <summary>
    /// 创建形状
    /// </summary>
    /// <param name="_itenType"></param>
    /// <param name="_pos"></param>
    /// <param name="_isLeapMove"></param>
    /// <returns></returns>
    private ShapeItem CreateShapeItem(ShapeItenType _itenType, Vector3 _pos, bool _isLeapMove, bool isShow = true)
    {
        // Instantiates the first pool entry of the requested type and gives it the board settings;
        // with no matching entry it returns null.
        int shapeCount = shapeItemPool.Count;
        for (int i = 0; i < shapeCount; i++)
        {
            ShapePool shapePool = shapeItemPool[i];
            if (shapePool.shapeItem.shapeItenType == _itenType)
            {
                ShapeItem shape = Instantiate(shapePool.shapeItem, _pos, Quaternion.identity);
                shape.InitShape(this, shapeParentTF, _isLeapMove, shapeFallSpeed, fallCurve, boardSize, isShow);
                return shape;
            }
        }
        return null;
    }

    /// <summary>
    /// 返回的是合法的连接列表
    /// </summary>
    /// <param name="_item"></param>
    /// <returns></returns>
    public List<ShapeItem> GetCanLineShapeItem(ShapeItem _item, bool isShowCanLine = false)
    {
        // Clears every active flag and highlight first, so afterwards only the returned neighbours
        // of _item are active; the solvability check calls this too and so changes which cells
        // count as active.
        SetShapeActiveFalse();
        List<ShapeItem> shapeItems = new List<ShapeItem>();

        Vector2 indexPos;

        indexPos = new Vector2(_item.shapePos.x - 1, _item.shapePos.y);
        ShapeItem leftItem = GetShapeItem(indexPos);
        if (leftItem != null)
        {
            shapeItems.Add(leftItem);
            leftItem.isActive = true;
        }

        indexPos = new Vector2(_item.shapePos.x + 1, _item.shapePos.y);
        ShapeItem rightItem = GetShapeItem(indexPos);
        if (rightItem != null)
        {
            shapeItems.Add(rightItem);
            rightItem.isActive = true;
        }

        indexPos = new Vector2(_item.shapePos.x, _item.shapePos.y + 1);
        ShapeItem upItem = GetShapeItem(indexPos);
        if (upItem != null)
        {
            shapeItems.Add(upItem);
            upItem.isActive = true;
        }

        indexPos = new Vector2(_item.shapePos.x, _item.shapePos.y - 1);
        ShapeItem downItem = GetShapeItem(indexPos);
        if (downItem != null)
        {
            shapeItems.Add(downItem);
            downItem.isActive = true;
        }

        if (isInclined)
        {
            indexPos = new Vector2(_item.shapePos.x - 1, _item.shapePos.y + 1);
            ShapeItem leftUPItem = GetShapeItem(indexPos);
            if (leftUPItem != null)
            {
                shapeItems.Add(leftUPItem);
                leftUPItem.isActive = true;
            }

            indexPos = new Vector2(_item.shapePos.x + 1, _item.shapePos.y + 1);
            ShapeItem rightUPItem = GetShapeItem(indexPos);
            if (rightUPItem != null)
            {
                shapeItems.Add(rightUPItem);
                rightUPItem.isActive = true;
            }

            indexPos = new Vector2(_item.shapePos.x - 1, _item.shapePos.y - 1);
            ShapeItem leftDownItem = GetShapeItem(indexPos);
            if (leftDownItem != null)
            {
                shapeItems.Add(leftDownItem);
                leftDownItem.isActive = true;
            }

            indexPos = new Vector2(_item.shapePos.x + 1, _item.shapePos.y - 1);
            ShapeItem rightDownItem = GetShapeItem(indexPos);
            if (rightDownItem != null)
            {
                shapeItems.Add(rightDownItem);
                rightDownItem.isActive = true;
            }
        }

        return shapeItems;
    }

    /// <summary>
    /// 这句划结束
    /// </summary>
    /// <param name="_shapes"></param>
    /// <returns></returns>
    public IEnumerator LineEnd(List<ShapeItem> _shapes)
    {
        if (_shapes != null)
        {
            // Each removed shape's DestroyShape gets ItemCount, so this counter rises by one per
            // finished destroy.
            curItemAnimPlayedNum = 0;

            ShapeItem coordinatesItem = null;
            int shapeNum = _shapes.Count;

            // With dyeShowCondition 5 and a 6-shape chain, the sixth shape's cell gets the Dye
            // shape, carrying that shape's shapeIndex as dyeIndex.
            if (shapeNum >= dyeShowCondition)
            {
                coordinatesItem = _shapes[shapeNum - 1];
            }

            for (int i = 0; i < shapeNum; i++)
            {
                ShapeItem item = _shapes[i];
                // Emptied before the destroy animation starts, so the refill already treats the
                // cell as free.
                SetShapeItem(item.shapePos, null);
                item.DestroyShape(ItemCount);
            }

            if (shapeNum >= dyeShowCondition && coordinatesItem != null)
            {
                // Created after the loop so it occupies the emptied cell and SupplementShape
                // leaves it there.
                CreateDyeShape(coordinatesItem.shapePos, coordinatesItem.shapeIndex);
            }

            // Refill and check wait until every destroy callback has fired, plus one
            // shapeFallSpeed.
            while (curItemAnimPlayedNum < _shapes.Count)
            {
                yield return null;
            }

            yield return new WaitForSeconds(shapeFallSpeed);
            SupplementShape();
            CheckCanRemoveShapeMethod();
        }
    }

    private void CreateDyeShape(Vector2 _pos, int dyeindex)
    {
        Vector3 pos = tileItems[(int)_pos.x, (int)_pos.y].transform.position;
        ShapeItemDye dyeSprite = CreateShapeItem(ShapeItenType.Dye, pos, false) as ShapeItemDye;
        dyeSprite.SetShapeItemPos(_pos);
        dyeSprite.dyeIndex = dyeindex;
        SetShapeItem(_pos, dyeSprite);
    }

    private void ItemCount()
    {
        curItemAnimPlayedNum++;
    }

    private void SetShapeItem(Vector2 _pos, ShapeItem _shape)
    {
        // Float coordinates are truncated to int; positions outside the grid are ignored by the
        // setter and return null from the getter, which lets neighbour and refill lookups step off
        // the board without checks.
        int x = (int)_pos.x;
        int y = (int)_pos.y;
        if (x >= 0 && y >= 0 && x < xSize && y < ySize)
        {
            shapeItems[x, y] = _shape;
        }
    }

    public ShapeItem GetShapeItem(Vector2 _pos)
    {
        int x = (int)_pos.x;
        int y = (int)_pos.y;

        if (x >= 0 && y >= 0 && x < xSize && y < ySize)
        {
            return shapeItems[x, y];
        }
        return null;
    }

    /// <summary>
    /// 取消所有选取
    /// </summary>
    public void SetShapeActiveFalse()
    {
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                ShapeItem shapeItem = shapeItems[x, y];

                if (shapeItem != null)
                {
                    shapeItem.isActive = false;
                    shapeItem.SetColor(Color.white);
                }
            }
        }
    }

    /// <summary>
    /// 补足缺失的
    /// </summary>
    public void SupplementShape()
    {
        // Columns are scanned bottom to top, so a shape pulled down into a gap leaves a gap higher
        // up that the same scan fills later.
        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                if (shapeItems[x, y] == null)
                {
                    Vector3 curPos = tileItems[x, y].transform.position;
                    Vector2 curIndex = new Vector2(x, y);

                    // Leaves in itemShape the nearest shape above, already taken out of its cell,
                    // or a new Normal shape spawned above the board.
                    CheckUpShape(curIndex, curPos, 1);

                    if (itemShape != null)
                    {
                        itemShape.SetShapeItemPos(curIndex);
                        ShapeItem shapeItem = itemShape;
                        // The cell index changes at once; the shape glides to the tile over
                        // shapeFallSpeed along fallCurve.
                        shapeItem.transform.DOMove(curPos, shapeFallSpeed).SetEase(fallCurve);
                        SetShapeItem(curIndex, shapeItem);
                        itemShape = null;
                    }
                }
            }
        }
    }

    private void CheckUpShape(Vector2 _pos, Vector3 _tfPos, int _index)
    {
        // Recurses upward through empty cells, counting steps in _index. Example with ySize 7: a
        // gap at y 5 with y 6 empty recurses once with _index 2, reaches row 7, and spawns at the
        // y 5 tile plus three cell heights, two cells above the top row.
        int index = (int)(_pos.y) + 1;
        if (index < ySize)
        {
            Vector2 pos = new Vector2(_pos.x, index);
            ShapeItem shape = GetShapeItem(pos);
            if (shape == null)
            {
                CheckUpShape(pos, _tfPos, _index + 1);
            }
            else
            {
                itemShape = shape;
                SetShapeItem(pos, null);
            }

        }
        else
        {
            Vector3 pos = new Vector3(_tfPos.x, _tfPos.y + boardSize.y * (_index + 1), 0);
            itemShape = CreateShapeItem(ShapeItenType.Normal, pos, false);
        }
    }

    /// <summary>
    /// 检查是否满足消除的条件
    /// </summary>
    public void CheckCanRemoveShapeMethod()
    {
        StartCoroutine(CheckCanRemoveShape());
    }

    private IEnumerator CheckCanRemoveShape()
    {
        // The wait lets fall tweens settle; input stays closed unless a move is found.
        mMouseInputer.CloseInput();
        isCanRemove = false;
        yield return new WaitForSeconds(shapeFallSpeed);

        for (int x = 0; x < xSize; x++)
        {
            if (isCanRemove)
            {
                break;
            }
            for (int y = 0; y < ySize; y++)
            {
                if (isCanRemove)
                {
                    break;
                }
                ShapeItem shape = shapeItems[x, y];
                if (shape != null && shape.shapeItenType == ShapeItenType.Normal)
                {
                    // The visited list is reset for each starting Normal shape.
                    curCanShape?.Clear();
                    if (curCanShape == null)
                    {
                        curCanShape = new List<ShapeItem>();
                    }
                    CheckCanLineItem(shape, 1);

                }
            }
        }

        // With no match anywhere, the board pauses 1.5 seconds and reshuffles with input still
        // closed.
        if (!isCanRemove)
        {
            Debug.Log("打乱");
            yield return new WaitForSeconds(1.5f);
            ReputBoard();
        }
        else
        {
            mMouseInputer.OpenInput();
        }
    }

    public void HintRemoveShape()
    {
        if (isCanRemove)
        {
            int length = curCanShape.Count;
            for (int i = 0; i < length; i++)
            {
            }
        }
    }

    /// <summary>
    /// 检查形状是否可以被消除
    /// </summary>
    /// <param name="_shape"></param>
    /// <param name="_checkNum"></param>
    private void CheckCanLineItem(ShapeItem _shape,int _checkNum)
    {
        curCanShape.Add(_shape);
        // Depth-first search for three linked shapes with the same shapeIndex. _checkNum rises
        // once per matching neighbour followed: the start is 1, its first match recurses with 2,
        // and a match of that one recurses with 3, which sets isCanRemove.
        if (_checkNum <= 2)
        {
            preItem = _shape;
            List<ShapeItem> canLineShape = GetCanLineShapeItem(_shape);

            int length = canLineShape.Count;
            for (int i = 0; i < length; i++)
            {
                ShapeItem shape = canLineShape[i];
                if (shape.shapeIndex == _shape.shapeIndex && shape != preItem && !curCanShape.Contains(shape))
                {
                    _checkNum++;

                    CheckCanLineItem(shape, _checkNum);
                }
            }
        }
        else
        {
            isCanRemove = true;

            if (curCanShape.Count > 3)
            {
                curCanShape.RemoveRange(3, curCanShape.Count - 3);
            }
        }
    }

    /// <summary>
    /// 重排
    /// </summary>
    private void ReputBoard()
    {
        Debug.Log("刷新");
        List<ShapeItem> shapeItems = new List<ShapeItem>();
        // Picks half the cells at random without repeats (integer division: a 7 by 7 board gives
        // 24); the remaining non-empty shapes go into otherItem.
        while (shapeItems.Count < xSize * ySize / 2)
        {
            int x = Random.Range(0, xSize);
            int y = Random.Range(0, ySize);
            ShapeItem shape = GetShapeItem(new Vector2(x, y));
            if (!shapeItems.Contains(shape))
            {
                shapeItems.Add(shape);
            }
        }

        List<ShapeItem> otherItem = new List<ShapeItem>();

        for (int x = 0; x < xSize; x++)
        {
            for (int y = 0; y < ySize; y++)
            {
                ShapeItem shape = this.shapeItems[x, y];
                if (shape != null && !shapeItems.Contains(shape))
                {
                    otherItem.Add(shape);
                }
            }
        }

        // Each picked shape swaps cells with every shape in otherItem in turn, so its final cell
        // results from the whole swap sequence; array, shapePos and a 0.5 second move are updated
        // at each swap.
        for (int i = 0; i < shapeItems.Count; i++)
        {
            for (int j = 0; j < otherItem.Count; j++)
            {
                ShapeItem itemA = shapeItems[i];
                ShapeItem itemB = otherItem[j];

                Vector2 indexA = itemA.shapePos;

                itemA.SetShapeItemPos(itemB.shapePos);
                itemB.SetShapeItemPos(indexA);

                SetShapeItem(itemA.shapePos, itemA);
                SetShapeItem(itemB.shapePos, itemB);


                itemA.transform.DOMove(tileItems[(int)itemA.shapePos.x, (int)itemA.shapePos.y].transform.position, 0.5f);
                itemB.transform.DOMove(tileItems[(int)itemB.shapePos.x, (int)itemB.shapePos.y].transform.position, 0.5f);
            }
        }
        // The new layout is checked again with input closed; the check opens input once a chain is
        // found, and shuffles once more if still stuck.
        CheckCanRemoveShapeMethod();
    }
}
