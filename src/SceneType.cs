/*
 * Scene kinds numbered from zero: E_NONE is 0, then E_LOADER through E_INGAME are 1 to 4.
 */
namespace DorteRia
{
    public enum SceneType
    {
        E_NONE = 0,
        E_LOADER,
        E_PROLOGUE,
        E_LOBBY,
        E_INGAME,
    }
}
