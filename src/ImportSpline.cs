/*
 * Turns the vertices of a mesh into world-space waypoints and splits them into one or more
 * equal-length splines. The instance GetWaypoints reads this object's mesh and transform and
 * passes them to the static overload. That overload calls GetPoints to get world positions in mesh
 * vertex order and then cuts the list into rows. getDistance builds the grid on each call and
 * measures one row.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ImportSpline : MonoBehaviour
{
    public int StartPoint;
    public int NumberOfWaypoints;
    public float YAxisOffset;
    public bool DoubleSpline;

    private bool bCalculatedW;

    private void Start()
    {
        bCalculatedW = false;
    }

    /// <summary>
    /// Throws when the MeshFilter has no mesh; otherwise uses this transform with no extra offset.
    /// </summary>
    public Vector3[,] GetWaypoints(int num)
    {
        Mesh mMesh = GetComponent<MeshFilter>().sharedMesh;

        if (mMesh == null)
        {
            throw new System.Exception("Missing spline mesh");
        }

        return GetWaypoints(mMesh, num, transform, Vector3.zero);
    }

    /// <summary>
    /// Splits the transformed vertices row by row: with 12 vertices and num 2 each spline gets 6
    /// points, and vertex 7 lands at [1,1]. Throws when the count is not a multiple of num, for
    /// example 10 vertices and num 3.
    /// </summary>
    public static Vector3[,] GetWaypoints(Mesh mMesh, int num, Transform transform, Vector3 posmod)
    {
        Vector3[,] ret;
        Vector3[] moves = GetPoints(mMesh, transform, posmod);
        
        if (moves.Length % num != 0)
        {
            throw new System.Exception("Waypoints do not divide by num param");
        }
        
        int pointsPerSpline = moves.Length / num;
        ret = new Vector3[num, pointsPerSpline];
        for (int i = 0; i < moves.Length; i++)
        {
            ret[i / pointsPerSpline, i % pointsPerSpline] = moves[i];
        }
        return (Vector3[,])ret.Clone();
    }
    
    /// <summary>
    /// Builds the grid on every call and sums the lengths of point pairs (0→1), (2→3) and so on in
    /// row spnum; with 6 points per row that adds three segments. spnum must be below num.
    /// </summary>
    public float getDistance(int spnum, int num)
    {
        Vector3[,] waypoints = this.GetWaypoints(num);
        float dist = 0.0f;
        for (int i = 0; i < waypoints.GetLength(1) - 1; i += 2)
        {
            dist += ((waypoints[spnum, i + 1] - waypoints[spnum, i]).magnitude);
        }
        return dist;
    }
    
    /// <summary>
    /// Each vertex is scaled per axis, then rotated, then moved by the position plus posmod, so
    /// posmod shifts every point by the same world offset.
    /// </summary>
    private static Vector3[] GetPoints(Mesh mMesh, Transform transform, Vector3 posmod)
    {
        float yoffset = 0f;
        int start = 0;
        Vector3[] verts = (Vector3[])mMesh.vertices.Clone();
        for (int i = 0; i < verts.Length; i++)
        {
            verts[i].x *= transform.localScale.x;
            verts[i].y *= transform.localScale.y;
            verts[i].z *= transform.localScale.z;
            verts[i] = transform.rotation * verts[i];
            verts[i] += transform.position + posmod;
            verts[i].y += yoffset;
        }
        if (start < 0 || start >= verts.Length)
        {
            int t = start;
            start = 0;
            Debug.Log(mMesh.name + " " + verts.Length.ToString());
            throw new System.Exception("There is no Waypoint number " + t);
        }
        
        if (start != 0)
        {
            Vector3[] vtemp = (Vector3[])verts.Clone();
            int l = verts.Length;
            for (int i = start; i < l; i++)
            {
                verts[i - start] = vtemp[i];
            }
            for (int i = 0; i < start; i++)
            {
                verts[l - start + i] = vtemp[i];
            }
        }
        return verts;
    }
}
