/*
 * Integer grid coordinate used as a value key. Equality compares both fields, so it works in
 * HashSet and List.Contains lookups, and + adds offsets component by component.
 */
using UnityEngine;

[System.Serializable]
public struct Point2D
{
    public int x;
    public int y;

    public Point2D(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public override int GetHashCode()
    {
        // Equal points always hash alike, though mirrored points collide: (1,2) and (2,1) both
        // give 3.
        return x ^ y;
    }

    public override bool Equals(object obj)
    {
        if (obj is Point2D)
        {
            Point2D p = (Point2D)obj;
            return (x == p.x) && (y == p.y);
        }
        return base.Equals(obj);
    }

    public static bool operator ==(Point2D p1, Point2D p2)
    {
        return p1.Equals(p2);
    }

    public static bool operator !=(Point2D p1, Point2D p2)
    {
        return !p1.Equals(p2);
    }

    public static Point2D operator +(Point2D p1, Point2D p2)
    {
        return new Point2D(p1.x + p2.x, p1.y + p2.y);
    }

    public int TaxiDistance(Point2D p)
    {
        return Mathf.Abs(p.x - x) + Mathf.Abs(p.y - y);
    }

    public string ToString()
    {
        return "(" + x + "," + y + ")";
    }

}
