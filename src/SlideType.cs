namespace DorteRia
{
    /// <summary>
    /// The side a lobby panel slides out to (LobbyUIManager.SetTweenVisible).
    /// </summary>
    public enum SlideType
    {
        NONE = 0,
        UP,
        DOWN,
        RIGHT,
        LEFT,
    }
}
