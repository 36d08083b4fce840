namespace DorteRia
{
    /// <summary>
    /// Picks the cover effect of a scene change (SceneTransitionManager.SetTransitionType).
    /// </summary>
    public enum SceneTransitionType
    {
        E_DEFAULT = 0,
        E_LOADER_TO_LOBBY,
        E_LOADER_TO_LOBBY_SCRIPT,
        E_LOADER_TO_PROLOGUE,
        E_PROLOGUE_TO_LOBBY,
        E_LOBBY_TO_INGAME,
        E_INGAME_TO_LOBBY,
        E_LOBBY_TO_LOBBY,
    }
}
