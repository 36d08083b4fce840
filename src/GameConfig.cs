using System;

namespace DorteRia
{
    /// <summary>
    /// App-wide settings and flags set during start.
    /// </summary>
    public static class GameConfig
    {
        // Set by AuthManager.Init; only local login exists.
        public static bool IS_LOCAL = false;

        // Set on the first visit by Loader.OnLoadMyinfo.
        public static bool IS_NEWMEMBER = false;
        public static bool IS_FIRST_GAMEPLAY = false;

        public static DateTime appStartTime;

        // Scale of the board root in game.
        public const float BOARD_SCALE = 1f;

        // Assigned to Time.fixedDeltaTime by DorteRiaDK.Initialize.
        public const float fixedDeltaTime = 0.02f;
    }
}
