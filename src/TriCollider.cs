/*
 * Approximates a sprite's outline with a row or column of BoxColliders on the same GameObject.
 * InitCollider removes every existing Collider, measures the sprite's texture to get the shape's
 * extent, then calls one generator chosen by triMode, which adds colliderCount boxes. Each
 * generator works out an unscaled size and center for each box and passes them to
 * SetColliderSizeCenter, which applies the shared scale and position. Building does not set
 * isTrigger or physicMaterial, so SetTrigger and SetPhysicMaterial have to be called afterwards.
 */
using UnityEngine;

public class TriCollider : MonoBehaviour {
    /// <summary>
    /// Only filled by InitCollider, so it stays null until that has run.
    /// </summary>
    private SpriteRenderer m_SpriteRenderer;
    /// <summary>
    /// Full unscaled extent of the shape, in texture pixels divided by 100, that every generator
    /// divides into cells.
    /// </summary>
    private Vector2 colliderSize = new Vector2();
    /// <summary>
    /// The range only limits the inspector; the generators assume at least one box and split the
    /// extent into colliderCount equal cells.
    /// </summary>
    [Range(2, 30)]
    public int colliderCount = 10;
    public bool isTrigger = false;

    /// <summary>
    /// Multiplies both box sizes and box centers in SetColliderSizeCenter, and the z component also
    /// sets box depth.
    /// </summary>
    public Vector3 scale = Vector3.one;
    public Vector3 position = Vector3.zero;
    /// <summary>
    /// Thickness of each Parallelogram box, and the part of the extent that Trapezoid and Circle
    /// keep out of their per-step shrink amount.
    /// </summary>
    public float length = 1f;
    public PhysicMaterial physicMaterial;
    public bool FilpX = false;
    public bool FilpY = false;
    public TriMode triMode;
    /// <summary>
    /// For Parallelogram and Trapezoid, switches from boxes laid out along x to boxes laid out
    /// along y.
    /// </summary>
    public bool isRever = false;

    /// <summary>
    /// Needs a SpriteRenderer with an assigned sprite on this GameObject. The old colliders are
    /// removed first so that repeated calls do not stack boxes.
    /// </summary>
    public void InitCollider()
    {
        DeleteCollider();
        m_SpriteRenderer = GetComponent<SpriteRenderer>();
        // The product width * 100 is an int, and dividing by 10000f gives width / 100, so a
        // 512-pixel-wide texture becomes 5.12.
        colliderSize = new Vector2(m_SpriteRenderer.sprite.texture.width * 100 / 10000f, m_SpriteRenderer.sprite.texture.height * 100 / 10000f);
        switch (triMode)
        {
            case TriMode.Normal:
                AddColliderNormal();
                break;
            case TriMode.CenterDown:
                AddColliderCenter(true);
                break;
            case TriMode.CenterRight:
                AddColliderCenter(false);
                break;
            case TriMode.Parallelogram:
                AddColliderParallelogram();
                break;
            case TriMode.Trapezoid:
                AddColliderTrapezoid();
                break;
            case TriMode.Circle:
                AddColliderCircle();
                break;
        }
    }

    /// <summary>
    /// Staircase made of columns along x, each width/colliderCount wide, whose heights grow one
    /// step per column. Example with width 4, height 8 and count 4: the columns are 2, 4, 6 and 8
    /// tall at x = 1.5, 0.5, -0.5 and -1.5.
    /// </summary>
    public void AddColliderNormal()
    {
        float height = colliderSize.y / colliderCount;
        for (int i = 0; i < colliderCount; i++)
        {
            BoxCollider boxcollider = gameObject.AddComponent<BoxCollider>();
            Vector3 size = Vector3.zero;
            size.x = colliderSize.x / colliderCount;

            if (!FilpX)
            {
                size.y = height * (i + 1);
            }
            else
            {
                // A flipped staircase gives heights 8, 6, 4, 2 in the same example, so the tall
                // end switches sides.
                size.y = colliderSize.y - height * i;
            }
            float y = 0;
            if (!FilpY)
            {
                // Moves each column down by half the unused height so all columns rest on the
                // bottom edge; a 2-tall column in an 8-tall shape is centered at y = -3. FilpY
                // rests them on the top edge instead.
                y = -(colliderSize.y - size.y) / 2;
            }
            else
            {
                y = (colliderSize.y - size.y) / 2;
            }
            // Column i is centered i cells in from the right edge, so i = 0 is the rightmost
            // column.
            float x = colliderSize.x / 2 - colliderSize.x / colliderCount * i - colliderSize.x / colliderCount / 2;
            SetColliderSizeCenter(boxcollider, size, new Vector3(x, y));
        }
    }
    /// <summary>
    /// Symmetric peak. With isDown, the columns along x grow toward the middle; otherwise rows
    /// along y get wider toward the middle.
    /// </summary>
    public void AddColliderCenter(bool isDown)
    {
        float height = colliderSize.y / colliderCount;
        float width = colliderSize.x / colliderCount;
        for (int i = 0; i < colliderCount; i++)
        {
            BoxCollider boxcollider = gameObject.AddComponent<BoxCollider>();
            Vector3 size = Vector3.zero;
            if (isDown)
            {
                size.x = colliderSize.x / colliderCount;
            }
            else
            {
                size.y = colliderSize.y / colliderCount;
            }
            float j = 0;
            // j counts cells from the nearer end. The integer division puts the middle of an even
            // count on both sides, so count 4 gives j = 0, 1, 1, 0.
            if (i >= colliderCount / 2)
            {
                j = colliderCount - i - 1;
            }
            else
            {
                j = (i);
            }
            if (colliderCount % 2 == 0)
            {
                if (isDown)
                {
                    // With an even count and height 2 (8 over 4), the sizes are 4, 8, 8, 4, so
                    // both middle boxes reach full height.
                    size.y = height * (j + 1) * 2;
                }
                else
                {
                    size.x = width * (j + 1) * 2;
                }
            }
            else
            {
                if (isDown)
                {
                    // Subtracting one cell keeps odd counts symmetric: count 5 gives 1, 3, 5, 3
                    // and 1 cells, so only the single middle box spans the full extent.
                    size.y = height * (j + 1) * 2 - height;
                }
                else
                {
                    size.x = width * (j + 1) * 2 - width;
                }
            }
            float x = 0;
            float y = 0;
            if (isDown)
            {
                if (!FilpY)
                {
                    y = -(colliderSize.y - size.y) / 2;
                }
                else
                {
                    y = (colliderSize.y - size.y) / 2;
                }
                x = colliderSize.x / 2 - colliderSize.x / colliderCount * i - colliderSize.x / colliderCount / 2;
            }
            else
            {
                if (!FilpY)
                {
                    // In the row layout, FilpY chooses whether rows line up against the left edge
                    // (x negative) or the right edge.
                    x = -(colliderSize.x - size.x) / 2;
                }
                else
                {
                    x = (colliderSize.x - size.x) / 2;
                }
                // Rows run from the top downward, with i = 0 centered half a cell below the top
                // edge.
                y = colliderSize.y / 2 - colliderSize.y / colliderCount * i - colliderSize.y / colliderCount / 2;
            }
            SetColliderSizeCenter(boxcollider, size, new Vector3(x, y));
        }
    }
    /// <summary>
    /// Boxes that are all length thick, shifted diagonally one cell per step along the other axis.
    /// </summary>
    private void AddColliderParallelogram()
    {
        // The space left over once one box thickness is taken out, split into colliderCount steps.
        float height = (colliderSize.y - length) / colliderCount;
        float width = (colliderSize.x - length) / colliderCount;
        for (int i = 0; i < colliderCount; i++)
        {
            BoxCollider boxcollider = gameObject.AddComponent<BoxCollider>();
            Vector3 size = Vector3.zero;
            if (!isRever)
            {
                size.x = colliderSize.x / colliderCount;
                size.y = length;
            }
            else
            {
                size.y = colliderSize.y / colliderCount;
                size.x = length;
            }

            float x = 0f;
            float y = 0f;
            if (!isRever)
            {
                if (!FilpX)
                {
                    x = -colliderSize.x / 2 + colliderSize.x / colliderCount * i + colliderSize.x / colliderCount / 2;
                }
                else
                {
                    x = colliderSize.x / 2 - colliderSize.x / colliderCount * i - colliderSize.x / colliderCount / 2;
                }
                if (!FilpY)
                {
                    // Each step rises by height plus height/colliderCount. With height 8, length 2
                    // and count 4, the step is 1.875, so the box centers go from -3 up to 2.625.
                    y = -(colliderSize.y - size.y) / 2 + (height + height / colliderCount) * i;
                }
                else
                {
                    y = (colliderSize.y - size.y) / 2 - (height + height / colliderCount) * i;
                }
            }
            else
            {
                if (!FilpX)
                {
                    x = -(colliderSize.x - size.x) / 2 + (width + width / colliderCount) * i;
                }
                else
                {
                    x = (colliderSize.x - size.x) / 2 - (width + width / colliderCount) * i;
                }
                if (!FilpY)
                {
                    y = -colliderSize.y / 2 + colliderSize.y / colliderCount * i + colliderSize.y / colliderCount / 2;
                }
                else
                {
                    y = colliderSize.y / 2 - colliderSize.y / colliderCount * i - colliderSize.y / colliderCount / 2;
                }
            }

            SetColliderSizeCenter(boxcollider, size, new Vector3(x, y));
        }
    }
    /// <summary>
    /// Stack of boxes that shrink by (extent - length)/colliderCount per step. With width 6, length
    /// 2 and count 4, the row widths are 6, 5, 4 and 3, all centered on x = 0.
    /// </summary>
    private void AddColliderTrapezoid()
    {
        float height = (colliderSize.y - length) / colliderCount;
        float width = (colliderSize.x - length) / colliderCount;
        for (int i = 0; i < colliderCount; i++)
        {
            BoxCollider boxcollider = gameObject.AddComponent<BoxCollider>();
            Vector3 size = Vector3.zero;
            if (!isRever)
            {
                size.x = colliderSize.x - width * i;
                size.y = colliderSize.y / colliderCount;
            }
            else
            {
                size.y = colliderSize.y - height * i;
                size.x = colliderSize.x / colliderCount;
            }
            float x = 0f;
            float y = 0f;
            if (!isRever)
            {
                if (!FilpY)
                {
                    // Rows are stacked from the bottom up, or from the top down when FilpY is set,
                    // so the widest row sits at the edge selected by the flag.
                    y = -colliderSize.y / 2 + colliderSize.y / colliderCount * i + colliderSize.y / colliderCount / 2;
                }
                else
                {
                    y = colliderSize.y / 2 - colliderSize.y / colliderCount * i - colliderSize.y / colliderCount / 2;
                }
            }
            else
            {
                if (!FilpX)
                {
                    x = -colliderSize.x / 2 + colliderSize.x / colliderCount * i + colliderSize.x / colliderCount / 2;
                }
                else
                {
                    x = colliderSize.x / 2 - colliderSize.x / colliderCount * i - colliderSize.x / colliderCount / 2;
                }
            }
            SetColliderSizeCenter(boxcollider, size, new Vector3(x, y));
        }
    }

    /// <summary>
    /// Rows stacked along y whose widths peak at the middle rows. This makes a rounded outline, and
    /// each row is centered on x = 0.
    /// </summary>
    private void AddColliderCircle()
    {
        float width = (colliderSize.x - length) / colliderCount;
        for (int i = 0; i < colliderCount; i++)
        {
            BoxCollider boxcollider = gameObject.AddComponent<BoxCollider>();
            Vector3 size = Vector3.zero;
            float tempNumber = 0;
            if (i >= colliderCount / 2)
            {
                tempNumber = colliderCount - i - 1;
            }
            else
            {
                tempNumber = i;
            }
            // Widening factor that grows for rows nearer the ends, since tempNumber is small
            // there. It is raised to the fourth power below: for count 10 and tempNumber 0 it is
            // 1.5, and 1.5 to the fourth is about 5.06.
            float ebility = 1 + (colliderCount - tempNumber) / 20;
            if (colliderCount % 2 == 0)
            {
                // The middle row, or the two middle rows for an even count, always get the full
                // width.
                if (i == colliderCount / 2 || i == colliderCount / 2 - 1)
                {
                    size.x = colliderSize.x;
                }
                else
                {
                    size.x = width * (tempNumber + 1) * 2 * ebility * ebility * ebility * ebility;
                }
            }
            else
            {
                if (i == colliderCount / 2)
                {
                    size.x = colliderSize.x;
                }
                else
                {
                    size.x = (width * (tempNumber + 1) * 2 - width) * ebility * ebility * ebility * ebility;
                }
            }
            // Caps every row at the full width, because the fourth-power factor can push the
            // tapered widths past it.
            if (Mathf.Abs(size.x) > colliderSize.x)
            {
                size.x = colliderSize.x;
            }

            size.y = colliderSize.y / colliderCount;

            float x = 0f;
            float y = 0f;
            if (!FilpY)
            {
                y = -colliderSize.y / 2 + colliderSize.y / colliderCount * i + colliderSize.y / colliderCount / 2;
            }
            else
            {
                y = colliderSize.y / 2 - colliderSize.y / colliderCount * i - colliderSize.y / colliderCount / 2;
            }

            SetColliderSizeCenter(boxcollider, size, new Vector3(x, y));
        }
    }


    /// <summary>
    /// Position is added before scaling, so it is expressed in unscaled sprite units. Depth is
    /// fixed at 0.3 times scale.z, and center.z ends up 0.
    /// </summary>
    private void SetColliderSizeCenter(BoxCollider _collider, Vector3 _size, Vector3 _center)
    {
        _collider.size = new Vector3(_size.x * scale.x, _size.y * scale.y, 0.3f * scale.z);
        _collider.center = new Vector3(_center.x + position.x, _center.y + position.y);
        _collider.center = new Vector3(_collider.center.x * scale.x, _collider.center.y * scale.y, _collider.center.z * scale.z);
    }

    /// <summary>
    /// Applies to every Collider on the GameObject, including ones TriCollider did not add.
    /// </summary>
    public void SetTrigger()
    {
        Collider[] colliderList = GetComponents<Collider>();
        int length = colliderList.Length;
        if (colliderList != null || length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                colliderList[i].isTrigger = isTrigger;
            }
        }
    }
    /// <summary>
    /// Like SetTrigger, this overwrites the material of every Collider on the GameObject.
    /// </summary>
    public void SetPhysicMaterial()
    {
        Collider[] colliderList = GetComponents<Collider>();
        int length = colliderList.Length;
        if (colliderList != null || length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                colliderList[i].material = physicMaterial;
            }
        }
    }

    /// <summary>
    /// DestroyImmediate removes the colliders right away rather than at the end of the frame, so
    /// InitCollider's new boxes do not coexist with the old ones and it also works in edit mode.
    /// </summary>
    public void DeleteCollider()
    {
        Collider[] colliderList = GetComponents<Collider>();
            
        int length = colliderList.Length;
        if (colliderList != null || length > 0)
        {
            for (int i = 0; i < length; i++)
            {
                DestroyImmediate(colliderList[i]);
            }
        }
    }
}
