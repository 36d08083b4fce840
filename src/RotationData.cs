namespace DorteRia
{
    /// <summary>
    /// One rotating square from the level's "R=" data: (x, y) is its top-left cell in board
    /// coordinates and size its width and height in cells.
    /// </summary>
    public class RotationData
    {
        public int x;
        public int y;
        public bool clockwise;
        public int size;
    }
}
