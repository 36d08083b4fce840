/*
 * Sends a LEVEL_CLEARED event to the Facebook SDK and through the inherited send method. The event
 * carries the device ID, the user's level and episode, the episode progress as a 0 to 1 fraction
 * from AppEventUtil, and AppEventUtil.OUTOFMOVE_CNT. Nothing is sent while the SDK is not
 * initialized.
 */
using Facebook.Unity;

namespace DorteRia
{
    /// <summary>
    /// Trigger : 레벨을 클리어했을 때
    /// </summary>
    public class LevelClearedAppEvent : AppEventBase

    {

        private string APPEVENT_NAME = "LEVEL_CLEARED";

      

        public LevelClearedAppEvent()

        {



        }



        public void makeAndFlushEvent()
        {
            if (!FB.IsInitialized)
            {
                return;
            }

            // UID, LEVEL_NUMBER, EPISODE_NUMBER, EPISODE_PROGRESS, EXTRA_MOVE_PURCHASE

            BasicUserData basicData = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;



            _params["UID"] = AppEventUtil.deviceID;

            _params["LEVEL_NUMBER"] = basicData.gid;

            _params["EPISODE_NUMBER"] = basicData.episodeID;

            _params["EPISODE_PROGRESS"] = AppEventUtil.GetEpisodeProgress(basicData.episodeID);



            _params["EXTRA_MOVE_PURCHASE"] = AppEventUtil.OUTOFMOVE_CNT;



            FB.LogAppEvent(APPEVENT_NAME, 1, _params);
            SendAppEventToJandi(APPEVENT_NAME, 1, _params);
        }
    }
}
