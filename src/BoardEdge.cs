/*
 * An undirected link between two grid points; equality ignores endpoint order, so A to B equals B
 * to A.
 */
using UnityEngine;

[System.Serializable]
public class BoardEdge
{
    public Point2D p1;
    public Point2D p2;

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        if (obj is BoardEdge)
        {
            var eobj = (BoardEdge) obj;
            return p1.Equals(eobj.p1) && p2.Equals(eobj.p2) || p1.Equals(eobj.p2) && p2.Equals(eobj.p1);
        }
        return base.Equals(obj);
    }
}
