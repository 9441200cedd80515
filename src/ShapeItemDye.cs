/*
 * A special shape that, when triggered, switches the sprite of up to a given number of random
 * Normal shapes and is destroyed with a shaking animation. Dye picks the targets and closes input,
 * DyeItem sends a marker to each, and the board's solvability check then reopens input.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class ShapeItemDye : ShapeItem
{
    public int dyeIndex;

    public GameObject point;

    public override void DestroyShape(UnityEngine.Events.UnityAction callback)
    {
        base.DestroyShape(callback);
        // The callback runs after the 1.5 second shake and before the object is destroyed, which
        // is what advances the board's destroy counter.
        transform.DOShakeScale(1.5f, 0.3f, 10).OnComplete(() =>
        {
            callback();
            Destroy(gameObject);
        });
    }

    public void Dye(int _dyeNum)
    {
        List<ShapeItem> shapeItems = new List<ShapeItem>();
        int normalCount = 0;
        for (int cx = 0; cx < mBoardManager.xSize; cx++)
        {
            for (int cy = 0; cy < mBoardManager.ySize; cy++)
            {
                ShapeItem cell = mBoardManager.GetShapeItem(new Vector2(cx, cy));
                if (cell != null && cell.shapeItenType == ShapeItenType.Normal)
                {
                    normalCount++;
                }
            }
        }
        // Example: Dye(5) with three Normal shapes on the board picks all three.
        _dyeNum = Mathf.Min(_dyeNum, normalCount);
        // Loops until _dyeNum distinct Normal shapes are found; _dyeNum is capped to the Normal
        // shapes on the board and empty cells are skipped.
        while (shapeItems.Count < _dyeNum)
        {
            int x = UnityEngine.Random.Range(0, mBoardManager.xSize);
            int y = UnityEngine.Random.Range(0, mBoardManager.ySize);
            ShapeItem item = mBoardManager.GetShapeItem(new Vector2(x, y));
            if (item != null && !shapeItems.Contains(item) && item.shapeItenType == ShapeItenType.Normal)
            {
                shapeItems.Add(item);
            }
        }
        mMouseInputer.CloseInput();

        StartCoroutine(DyeItem(shapeItems));
    }

    private IEnumerator DyeItem(List<ShapeItem> _dyeItem)
    {
        int max = _dyeItem.Count;
        Tween lastTween = null;
        for (int i = 0; i < max; i++)
        {
            ShapeItem item = _dyeItem[i];
            // Each marker is spawned at this shape, detached from it, and flies to its target in
            // 0.5 seconds, changing the target's sprite to dyeIndex on arrival; markers leave 0.2
            // seconds apart.
            var point_item = Instantiate(point, this.transform);
            point_item.transform.SetParent(null);
            lastTween = point_item.transform.DOMove(item.transform.position, 0.5f).SetEase(Ease.Linear).OnComplete(() => {
                Destroy(point_item);
                item.ChangeSprite(dyeIndex);
            });

            yield return new WaitForSeconds(0.2f);
        }
        // Runs once the last marker has landed and changed its piece.
        if (lastTween != null)
        {
            yield return lastTween.WaitForCompletion();
        }
        // The check closes input, waits, and reopens it only if a match exists, so input stays
        // closed through the whole dye sequence.
        mBoardManager.CheckCanRemoveShapeMethod();
    }
}
