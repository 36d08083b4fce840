/*
 * Sends PR_USER_NAME_INPUTTED with the device ID and the given name, both to the Facebook SDK and
 * through the inherited send method; nothing is sent before the SDK is initialized.
 */
using Facebook.Unity;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// * 유저가 입력한 유저명을 기록
    /// * Trigger : 유저가 유저명을 입력했을 때
    /// </summary>
    public class UserNameInputAppEvent : AppEventBase

    {
        private string APPEVENT_NAME = "PR_USER_NAME_INPUTTED";



        public UserNameInputAppEvent()

        {



        }



        public void makeAndFlushEvent(string name_)
        {
            if (!FB.IsInitialized)
            {
                return;
            }



            _params["UID"] = AppEventUtil.deviceID;



            _params["NAME"] = name_;



            FB.LogAppEvent(APPEVENT_NAME, 1, _params);
            SendAppEventToJandi(APPEVENT_NAME, 1, _params);
        }
    }
}
