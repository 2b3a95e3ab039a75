// Stand-in for the Unity engine's tilemaps (UnityEngine.Tilemaps): only the members this project calls,
// under Unity's names; cells are of size 1 with no offset.
using System;
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public class TileBase : Object
    {
    }

    public class Tile : TileBase
    {
    }

    public class Tilemap : Component
    {
        private readonly Dictionary<Vector3Int, TileBase> tiles_ = new Dictionary<Vector3Int, TileBase>();

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                tiles_.Remove(position);
            }
            else
            {
                tiles_[position] = tile;
            }
        }

        public bool HasTile(Vector3Int position) => tiles_.ContainsKey(position);

        public Vector3Int WorldToCell(Vector3 position)
        {
            return new Vector3Int((int)MathF.Floor(position.x), (int)MathF.Floor(position.y), (int)MathF.Floor(position.z));
        }
    }
}
