using Facebook.Unity;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// * (유저명 제외) 유저가 선택을 했을 때를 기록
    /// * Trigger : 초기 화면에서 사용자가 보라색 버튼을 눌렀을 때
    /// </summary>
    public class InitUserInputAppEvent : AppEventBase

    {
        private string APPEVENT_NAME = "INIT_USER_INPUTTED";



        public InitUserInputAppEvent()

        {



        }



        /// <summary>
        /// objectname_ is sent as given to both Facebook and the team chat.
        /// </summary>
        public void makeAndFlushEvent(string objectname_)
        {
            if (!FB.IsInitialized)
            {
                return;
            }



            _params["UID"] = AppEventUtil.deviceID;



            // Records the selected button's name; the user name is not part of this event.
            _params["BUTTON_NAME"] = objectname_;



            FB.LogAppEvent(APPEVENT_NAME, 1, _params);
            SendAppEventToJandi(APPEVENT_NAME, 1, _params);
        }
    }
}
