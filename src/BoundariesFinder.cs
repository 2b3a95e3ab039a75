/*
 * Works out the open span of tilemap cells around a point. It first searches downward from the
 * point with Tools.FindNearestTilePositionOnAxis to get a starting cell. It then scans left and
 * right from that cell and from the cell one above it, and keeps the nearer hit on each side. Both
 * results are moved one cell inward, stored in the boundary fields and returned. With the
 * single-argument constructor the boundaries stay at zero until FindBoundaries is called.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
public class BoundariesFinder 
{
    private Tilemap tilemap_;
    private Vector3Int leftBoundaryPosition_;
    private Vector3Int rightBoundaryPosition_;
    public Vector3Int LeftBoundaryPosition
    {
        get
        {
            return leftBoundaryPosition_;
        }
    }
    public Vector3Int RightBoundaryPosition
    {
        get
        {
            return rightBoundaryPosition_;
        }
    }
    public BoundariesFinder(Tilemap tilemap, Vector3 worldPosition)
    {
        tilemap_ = tilemap;
        FindBoundaries(tilemap.WorldToCell(worldPosition));
    }
    public BoundariesFinder(Tilemap tilemap)
    {
        tilemap_ = tilemap;
    }
    /// <param name="position"> Vector3Int</param>
    public Vector3Int[] FindBoundaries(Vector3 position)
    {
        // The casts truncate toward zero, so a fractional input such as -1.5 becomes -1 rather
        // than -2. The constructor passes a WorldToCell result, which is already whole, so that
        // path loses nothing.
        Vector3Int posInt = new Vector3Int((int)position.x, (int)position.y, (int)position.z);
        Vector3Int startTopPos;
        Tools.FindNearestTilePositionOnAxis(tilemap_, posInt, Vector3Int.down, out startTopPos);
        Vector3Int leftBoundaryTop, leftBoundaryBottom, rightBoundaryTop, rightBoundaryBottom;
        const int MAX_COUNTER = 100;
        Tools.FindNearestTilePositionOnAxis(tilemap_, startTopPos, Vector3Int.left, out leftBoundaryTop, true, MAX_COUNTER);
        Tools.FindNearestTilePositionOnAxis(tilemap_, startTopPos, Vector3Int.right, out rightBoundaryTop, true, MAX_COUNTER);
        // The second pair of scans starts one cell above startTopPos, so each side is checked on
        // two rows.
        Tools.FindNearestTilePositionOnAxis(tilemap_, startTopPos + Vector3Int.up, Vector3Int.left, out leftBoundaryBottom, false, MAX_COUNTER);
        Tools.FindNearestTilePositionOnAxis(tilemap_, startTopPos + Vector3Int.up, Vector3Int.right, out rightBoundaryBottom, false ,MAX_COUNTER);
        // Keeps the larger x of the two left hits, which is the one nearer the start. For example,
        // hits at x = -5 and x = -3 give -3; the right side mirrors this by keeping the smaller x.
        leftBoundaryPosition_ = leftBoundaryTop.x < leftBoundaryBottom.x ? leftBoundaryBottom : leftBoundaryTop;
        rightBoundaryPosition_ = rightBoundaryTop.x > rightBoundaryBottom.x ? rightBoundaryBottom : rightBoundaryTop;
        // Steps each boundary one cell inward, so a left hit at -3 becomes -2 and a right hit at 7
        // becomes 6.
        ++leftBoundaryPosition_.x;
        --rightBoundaryPosition_.x;
        return new Vector3Int[2] { LeftBoundaryPosition, rightBoundaryPosition_ };
    }
}
