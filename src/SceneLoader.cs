/*
 * Loads every scene named in _arrScene additively, one after another, on top of the scene already
 * open.
 */
using UnityEngine.SceneManagement;
namespace DorteRia
{
    public class SceneLoader
    {
        public const string CONTAINER = "Container";
        public const string CONTAINER_PATH = "Assets/DorteRiaProject/Scenes/Container.unity";

        private int _nLoadIndex = 0;

        private string[] _arrScene = { "Lobby",
            "Game",
        };

        public void LoadAll()
        {
            if (_arrScene.Length <= 0)
                return;

            _nLoadIndex = 0;

            LoadRecursive();
        }

        void LoadRecursive()
        {
            //최초 씬을 제외하고 개별 씬을 모두 추가로드
            SceneManager.LoadScene(_arrScene[_nLoadIndex], LoadSceneMode.Additive);

            // Example: Lobby loads at index 0, Game at 1, and the index then reaching 2 ends the
            // chain and drops the array.
            if (++_nLoadIndex < _arrScene.Length)
            {
                LoadRecursive();
            }
            else
            {
                _arrScene = null;
            }
        }
    }
}
