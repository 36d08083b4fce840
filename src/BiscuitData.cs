namespace DorteRia
{
    /// <summary>
    /// One biscuit from the level's "C=" mission data: (x, y) is the top-left covered cell, and
    /// magnification scales the 2x1 (horizontal) or 1x2 (vertical) area it covers.
    /// </summary>
    public class BiscuitData
    {
        public int x;
        public int y;
        public bool isHorizontal;
        public int magnification;
    }
}
