namespace DorteRia
{
    /// <summary>
    /// Passed to a scene's StartScene and OnSceneReady on a scene change.
    /// </summary>
    public class SceneParamData
    {
        // NONE must stay 0: Game tests an unset state against it.
        public enum State
        {
            NONE = 0,
            VISIT,
            START,
            EPI_UPGRADE,
            CLEAR,
            FAIL,
            OUT,
        }

        public State state;

        // The level to play, set when the lobby starts a game.
        public ResPacketLevelData levelData;
    }
}
