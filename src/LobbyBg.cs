/*
 * Passes scene start and end on to its car list.
 */
using UnityEngine;

namespace DorteRia
{
    [System.Serializable]
    public class LobbyBg
    {
        public LobbyCarList cars;

        public void StartScene()
        {
            cars.StartScene();
        }

        public void EndScene()
        {
            cars.EndScene();
        }
    }
}
