using System;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

namespace DorteRia
{
    public class LocalPushManager : Singleton<LocalPushManager>
    {
        /// <summary>
        /// Only the ids in this list are cancelled by CancelAllLocalPushNotification. Any new
        /// notification id must be added here.
        /// </summary>
        private System.Collections.Generic.List<int> idList = new System.Collections.Generic.List<int>() { SAMPLE1, SAMPLE2};

        public const int SAMPLE1 = 1;
        public const int SAMPLE2 = 2;

        /// <summary>
        /// 로컬 푸시 등록
        /// </summary>
        /// <param name="strTitle_">알림 제목</param>
        /// <param name="strLabel_">알림 내용</param>
        /// <param name="nNotiID_">알림 ID</param>
        /// <param name="nSecondTime_">초(Second)단위로 등록하여 알림 시간을 조절 (10초 후 -> 10)</param>
        public void SendLocalPushNotification(string strTitle_, string strLabel_, int nNotiID_, int nSecondTime_)
        {
            // The default accent colour passed to the notification as RGB (1, 0.3, 0.15).
            SendLocalPushNotification(strTitle_, strLabel_, nNotiID_, nSecondTime_, new Color(1, 0.3f, 0.15f));
        }

        public void SendLocalPushNotification(string strTitle_, string strLabel_, int nNotiID_, int nSecondTime_, Color nColor_)
        {
            // With nSecondTime_ at 10, the notification fires 10 seconds from now. Sending again
            // with the same id is handled by the notification library.
            NotificationManager.Send(nNotiID_, TimeSpan.FromSeconds(nSecondTime_), strTitle_, strLabel_, nColor_);
        }

        /// <summary>
        /// 등록된 로컬 푸시 취소
        /// </summary>
        public void CancelLocalPushNotification(int nNotiID_)
        {
            NotificationManager.Cancel(nNotiID_);
        }

        /// <summary>
        /// 등록된 모든 로컬푸시 취소
        /// </summary>
        public void CancelAllLocalPushNotification()
        {
            for (int i = 0, nMax = idList.Count; i < nMax; i++)
            {
                CancelLocalPushNotification(idList[i]);
            }
        }

        public void ClearIconBadgeNumber()
        {

        }
    }
}
