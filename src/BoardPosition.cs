using System;

namespace DorteRia
{
    /// <summary>
    /// Board coordinates of a cell: x 0..11 from the left, y 0..8 from the bottom. (-1,-1) means
    /// no position.
    /// </summary>
    [Serializable]
    public struct BoardPosition
    {
        public int x;
        public int y;
    }
}
