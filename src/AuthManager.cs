/*
 * Holds the current user ID for the app's sign-in flow. Init clears the ID and passes
 * GameConfig.IS_LOCAL to its callback. LoginWithLocal then fills the ID from the device ID on its
 * first call and returns the same value on later calls.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

namespace DorteRia
{
    public class AuthManager : SingletonForGameObject<AuthManager>
    {
        string currentUID = string.Empty;
        public string CurrentUID { get { return currentUID; } }
        /// <summary>
        /// An empty UID means not logged in, so calling Init also logs the user out.
        /// </summary>
        public bool IsLogin { get { return CurrentUID != string.Empty; } }


        public void Init(UnityAction<bool> onInit)
        {
            currentUID = string.Empty;

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                GameConfig.IS_LOCAL = true;
                onInit.Invoke(GameConfig.IS_LOCAL);
            }
            else
            {
                GameConfig.IS_LOCAL = true;
                onInit.Invoke(GameConfig.IS_LOCAL);
            }
        }

        public void LoginWithLocal(UnityAction<string> onResult)
        {
            if (CurrentUID != string.Empty)
            {
                onResult(CurrentUID);
                return;
            }

            currentUID = Utility.GetDeviceID();

            onResult(currentUID);
        }

  
    }
}
