/*
 * Sends a LEVEL_STARTED event with the device ID, level, episode and episode progress fraction,
 * but no extra-move count. It goes to the Facebook SDK and through the inherited send method, and
 * only once the SDK is initialized.
 */
using Facebook.Unity;

namespace DorteRia
{
    /// <summary>
    /// Trigger : 레벨 도전을 시작했을 때
    /// </summary>
    public class LevelStartedAppEvent : AppEventBase

    {
        private string APPEVENT_NAME = "LEVEL_STARTED";



        public LevelStartedAppEvent()

        {



        }



        public void makeAndFlushEvent()
        {
            if (!FB.IsInitialized)
            {
                return;
            }

            BasicUserData basicData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;



            _params["UID"] = AppEventUtil.deviceID;

            _params["LEVEL_NUMBER"] = basicData.gid;

            _params["EPISODE_NUMBER"] = basicData.episodeID;

            _params["EPISODE_PROGRESS"] = AppEventUtil.GetEpisodeProgress(basicData.episodeID);



            FB.LogAppEvent(APPEVENT_NAME, 1, _params);
            SendAppEventToJandi(APPEVENT_NAME, 1, _params);
        }
    }
}
