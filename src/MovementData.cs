namespace DorteRia
{
    /// <summary>
    /// One moving cell from the level's "M=" data: the cell at (x, y) moves distance cells toward
    /// direction each turn, then back.
    /// </summary>
    public class MovementData
    {
        public int x;
        public int y;
        public Side direction;
        public int distance;
    }
}
