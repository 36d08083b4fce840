using Facebook.Unity;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// * 최초 실행부터 5초 단위로 기록함.
    /// * Trigger : 최초 실행부터 5초 단위로 기록. 유저명 입력 창 뜰 때까지만
    /// </summary>
    public class FirstSessionTimeAppEvent : AppEventBase

    {

        private const int EVERY_CERTAIN_SECONDS = 5;

        /// <summary>
        /// Starts at 0, so the first event reports 0 seconds, then 5, 10 and so on.
        /// </summary>
        public int multiplier;


        private string APPEVENT_NAME = "FIRST_SESSION_TIME";

      

        public FirstSessionTimeAppEvent()

        {



        }

        public void makeAndFlushEvent()
        {
            if (!FB.IsInitialized)
            {
                return;
            }



            // This event uses the key "PLAYER_UID", while the other events use "UID".
            _params["PLAYER_UID"] = AppEventUtil.deviceID;

            // * 5초 단위로 보냄.

            _params["SESSION_TIME_SO_FAR"] = EVERY_CERTAIN_SECONDS*multiplier;



// * the Time indicates how many seconds elapsed since the session start

            FB.LogAppEvent(APPEVENT_NAME, EVERY_CERTAIN_SECONDS*multiplier, _params);
            SendAppEventToJandi(APPEVENT_NAME, EVERY_CERTAIN_SECONDS*multiplier, _params);

            // Advances only after a send. Calls made before the Facebook SDK is ready do not skip
            // a step.
            multiplier++;

        }



    }
}
