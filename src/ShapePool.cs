/// <summary>
/// One kind of board piece that BoardManager can create: the prefab it copies.
/// </summary>
[System.Serializable]
public class ShapePool
{
    public ShapeItem shapeItem;
}
