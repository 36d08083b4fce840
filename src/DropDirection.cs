namespace DorteRia
{
    /// <summary>
    /// Direction chips fall in a cell, from the level options D0..D3. Down is 0 so a cell without
    /// a D option falls down.
    /// </summary>
    public enum DropDirection
    {
        Down = 0,
        Right = 1,
        Up = 2,
        Left = 3,
    }
}
