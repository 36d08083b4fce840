namespace DorteRia
{
    /// <summary>
    /// Which dialogue of an episode is played.
    /// </summary>
    public enum E_ScriptType
    {
        NONE = 0,
        EPI_START,
        EPI_END,
        BUY_FURNITURE,
    }
}
