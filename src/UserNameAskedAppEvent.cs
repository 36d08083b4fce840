using Facebook.Unity;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// * 유저명을 입력하기 전 기록
    /// * Trigger : 유저명을 입력하기 전에 로딩을 거친 뒤
    /// </summary>
    public class UserNameAskedAppEvent : AppEventBase

    {
        private string APPEVENT_NAME = "PR_USER_NAME_ASKED";



        public UserNameAskedAppEvent()

        {



        }



        /// <summary>
        /// Carries only the device ID; the event name is the whole signal.
        /// </summary>
        public void makeAndFlushEvent()
        {
            if (!FB.IsInitialized)
            {
                return;
            }



            // The device ID comes from SystemInfo.deviceUniqueIdentifier.
            _params["UID"] = AppEventUtil.deviceID;



            FB.LogAppEvent(APPEVENT_NAME, 1, _params);
            SendAppEventToJandi(APPEVENT_NAME, 1, _params);
        }
    }
}
