/*
 * Sends an EPISODE_COMPLETED event with the device ID and the user's current episode and level,
 * both to the Facebook SDK and through the inherited send method. It does nothing while the SDK is
 * not initialized, so events fired before then are dropped.
 */
using Facebook.Unity;

namespace DorteRia
{
    /// <summary>
    /// Trigger : 에피소드 완전히 클리어했을 때
    /// </summary>
    public class EpisodeCompletedAppEvent : AppEventBase

    {

        private string APPEVENT_NAME = "EPISODE_COMPLETED";



        public EpisodeCompletedAppEvent()

        {



        }



        public void makeAndFlushEvent()
        {
            if (!FB.IsInitialized)
            {
                return;
            }

            _params["UID"] = AppEventUtil.deviceID;

            _params["EPISODE_NUMBER"] =
                SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.episodeID;

            _params["LEVEL_NUMBER"] =
                SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid;

            FB.LogAppEvent(APPEVENT_NAME, 1, _params);
            SendAppEventToJandi(APPEVENT_NAME, 1, _params);
        }
    }
}
