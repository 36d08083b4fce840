/*
 * Holds static state shared by the app-event classes: the device ID sent as UID, a counter sent as
 * EXTRA_MOVE_PURCHASE, and the session start time. recordSessionTime should run before
 * GetElapsedSinceLaunchInSecond, because that method measures from userSessionStartTime, which
 * keeps DateTime's default value until then. The other helpers work out install age from the
 * "WDate" PlayerPrefs string and episode progress from the spec and user data.
 */
using UnityEngine;


using System;



namespace DorteRia

{
    /// <summary>

    /// * 각 앱 이벤트에서 공용으로 쓰일 데이터들을 모아놓음.

    /// </summary>

    public class AppEventUtil

    {
        /// <summary>
        /// Lets recordSessionTime run its body once per process; later calls return early, so the
        /// first start time is kept.
        /// </summary>
        private static bool _hasInitialized = false;



        /// <summary>
        /// The level cleared and level failed events send this as EXTRA_MOVE_PURCHASE.
        /// </summary>
        public static int OUTOFMOVE_CNT = 0;



        public static DateTime userSessionStartTime;



        public static string deviceID = Utility.GetDeviceID();



        public static void recordSessionTime()

        {

            if(_hasInitialized)

            {

                return;

            }

            // * 여기서 Cache된 ID 정보를 넣음.

            Utility.GetDeviceID();



            _hasInitialized = true;



            userSessionStartTime = DateTime.Now;

        }



        public static int GetElapsedSinceLaunchInSecond()

        {

            DateTime now = DateTime.Now;



            long elapsedTicks = now.Ticks - userSessionStartTime.Ticks;



            return (int) new TimeSpan(elapsedTicks).TotalSeconds;



        }



        /// <summary>
        /// Returns fractional seconds from source to now; the result is negative when source lies
        /// in the future.
        /// </summary>
        public static float GetElapseSinceSpecificDateInSecondWithPoint(DateTime source)

        {

            DateTime now = DateTime.Now;



            long elapsedTicks = now.Ticks - source.Ticks;



            return (float) new TimeSpan(elapsedTicks).TotalSeconds;

        }



        public static int GetDaysSinceInstall()

        {

            // If the "WDate" key is missing, the fallback is now, so the result is 0; the stored
            // string must parse with DateTime.Parse under the current culture, or this throws.
            DateTime savedDate = DateTime.Parse(PlayerPrefs.GetString("WDate", DateTime.Now.ToString()));



            DateTime now = DateTime.Now;

            // A saved date on the same calendar day, or one in the future, counts as day 0.
            if(savedDate >= now || (savedDate.Year == now.Year && savedDate.Month == now.Month && savedDate.Day == now.Day))

                return 0;



            // Otherwise one is added before truncating: saved yesterday at 23:00 and now 09:00
            // gives 0.42 days plus 1, truncated to 1.
            return Mathf.Max(0, (int) ((DateTime.Now - savedDate).TotalDays + 1));

        }



        public static float GetEpisodeProgress(int episodeID_)

        {

            // Episodes past the configured max_episode report 0 progress.
            if(episodeID_ > SingletonForGameObject<DataManager>.Instance.GetSpecData().optionSpecData.max_episode)

                return 0;

            int allFurnitureNum = SingletonForGameObject<DataManager>.Instance.GetSpecData().furnitureSpecData.GetEpisodeFurniture(episodeID_).totalFurnitureNum;

            int openedFurnitureNum = SingletonForGameObject<DataManager>.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(episodeID_).GetOpenedFurnitureNum();

            // Truncates to a whole percent before scaling back: 7 of 30 opened gives 23.33, kept
            // as 23, returned as 0.23.
            int percent = (int) ((float) openedFurnitureNum / allFurnitureNum * 100);



            return percent / (float) 100;

        }



    }



}
