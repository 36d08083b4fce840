namespace DorteRia
{
    /// <summary>
    /// Direction from a cell to a neighbour; Top is y+1. The number is also the direction code
    /// of the level's movement data ("M=x.y:side:distance").
    /// </summary>
    public enum Side
    {
        Null = 0,
        Top = 1,
        Bottom = 2,
        Left = 3,
        Right = 4,
        LeftTop = 5,
        LeftBottom = 6,
        RightTop = 7,
        RightBottom = 8,
    }
}
