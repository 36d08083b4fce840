using Facebook.Unity;

namespace DorteRia
{
    /// <summary>
    /// * 세션 시작 후 로딩 시작 부터 끝까지 걸린 시간
    /// * Trigger : (Booster 구매 등을 포함) 게임 내부에서 화면 전환이 있을 때. 
    /// </summary>
    public class InitialLoadingTimeAppEvent : AppEventBase

    {
        private string APPEVENT_NAME = "INITIAL_LOADING_TIME";



        public InitialLoadingTimeAppEvent()

        {



        }



        public void makeAndFlushEvent()
        {
            if (!FB.IsInitialized)
            {
                return;
            }



            // Seconds since the app process started, so time before any scene load is included.
            float timeSinceLaunch = UnityEngine.Time.realtimeSinceStartup;



            _params["UID"] = AppEventUtil.deviceID;

            // Sent both as a parameter and as the event's value to sum.
            _params["TIME_SINCE_LAUNCH"] = timeSinceLaunch;



            // Send Event
            FB.LogAppEvent(APPEVENT_NAME, timeSinceLaunch, _params);
            SendAppEventToJandi(APPEVENT_NAME, timeSinceLaunch, _params);
        }
    }
}
