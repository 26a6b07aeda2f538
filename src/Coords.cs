/*
 * A grid cell position on a tile sensor, with vector difference and taxi distance to another cell.
 */
using UnityEngine;

public class Coords : MonoBehaviour
{
    public Coords trackTo;
    public Point2D point = new Point2D();

    public Vector2 subtractFrom(Coords coords)
    {
        return new Vector2(coords.point.x - point.x, coords.point.y - point.y);
    }

    public int TaxiDistance(Coords coords)
    {
        return point.TaxiDistance(coords.point);
    }
}
