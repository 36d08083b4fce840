/*
 * Keeps an InternetReachabilityVerifier on the manager's object and, whenever its status changes
 * to NetVerified, asks LocalPacketManager to send all locally saved packets to the server. Other
 * code reads the current status through currentNetStatus.
 */
using UnityEngine;

namespace DorteRia
{
    public class IRVManager : SingletonForGameObject<IRVManager>
    {
        public InternetReachabilityVerifier internetReachabilityVerifier;

        #region public property
        public InternetReachabilityVerifier.Status currentNetStatus
        {
            get { return internetReachabilityVerifier.status; }
        }
        #endregion public property

        #region monobehaviour
        protected override void DorteRiaAwake()
        {
            // Nothing else gives the manager a verifier, so it adds one to its own object when unset.
            if( internetReachabilityVerifier == null )
                internetReachabilityVerifier = gameObject.AddComponent<InternetReachabilityVerifier>();
        }

        /// <summary>
        /// Subscribes in Start, after the Awake hook has made sure a verifier exists; only later
        /// status changes trigger a resend, not the status at start-up.
        /// </summary>
        void Start()
        {
            internetReachabilityVerifier.statusChangedDelegate += NetStatusChanged;
        }
        #endregion monobehaviour

        #region private method
        private void NetStatusChanged(InternetReachabilityVerifier.Status newStatus)
        {
            CheckCurrentNetStatus();
        }

        private void CheckCurrentNetStatus()
        {
            if( currentNetStatus == InternetReachabilityVerifier.Status.NetVerified )
            {
                //local save data send to server
                LocalPacketManager.Instance.SendAllToServer();
            }
        }
        #endregion private method
    }
}
