/*
 * Plain fields grouping a cell's position, size, origin, offset, index and atlas, with no
 * behaviour.
 */
using UnityEngine;

public class SpriteCell
{
    public bool Rotate; 
    public Vector2 XY;
    public Vector2 Size;
    public Vector2 Orig;
    public Vector2 Offset;
    public int Index;
    public string Atlas;
}
