using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// Sprites shared by the lobby and the game, filled in the Inspector.
    /// </summary>
    public class CommonResource : SingletonForGameObject<CommonResource>
    {
        // Goal icons, indexed by BoardIngredient value.
        public Sprite[] arrClearConditionIcon;

        // Lobby backgrounds, index = episode - 1.
        public Sprite[] arrLobbyBackground;

        public Sprite GetClearConditionIcon(BoardIngredient type_)
        {
            return GetSprite(arrClearConditionIcon, (int)type_, "arrClearConditionIcon");
        }

        public Sprite GetLobbyBackground(int lobbyEpisode_)
        {
            return GetSprite(arrLobbyBackground, lobbyEpisode_ - 1, "arrLobbyBackground");
        }

        /// <summary>
        /// A missing entry logs an error and returns null, which leaves the Image blank.
        /// </summary>
        private Sprite GetSprite(Sprite[] arrSprite_, int index_, string arrayName_)
        {
            if (arrSprite_ == null || index_ < 0 || index_ >= arrSprite_.Length || arrSprite_[index_] == null)
            {
                Debug.LogError(Utility.UseStringBuilder("CommonResource.{0}[{1}] has no sprite", arrayName_, index_));
                return null;
            }
            return arrSprite_[index_];
        }
    }
}
