namespace DorteRia
{
    /// <summary>
    /// The furniture table's type column. Values start at 1 (SelectIcon.typeList[type - 1]).
    /// </summary>
    public enum SelectIconType
    {
        FURNITURE = 1,
        PAINT = 2,
    }
}
