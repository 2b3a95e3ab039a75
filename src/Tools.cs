using UnityEngine;
using UnityEngine.Tilemaps;

public static class Tools
{
    /// <summary>
    /// Checks start, start + axis, ... for at most maxCounter cells; the first that holds a tile (with
    /// findEmpty, that holds none) is position. When none is found, position is the last cell checked.
    /// </summary>
    public static bool FindNearestTilePositionOnAxis(Tilemap tilemap, Vector3Int start, Vector3Int axis, out Vector3Int position, bool findEmpty = false, int maxCounter = 100)
    {
        position = start;

        for (int counter = 1; ; counter++)
        {
            if (tilemap.HasTile(position) != findEmpty)
            {
                return true;
            }

            if (counter >= maxCounter)
            {
                return false;
            }

            position += axis;
        }
    }
}
