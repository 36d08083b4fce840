/*
 * Records app events and, for a first-time visitor, sends a session-time event every five seconds.
 * init runs once from DorteRiaAwake: it checks a PlayerPrefs visit flag, records the session time
 * and keeps the object across scene loads. For new members, CheckNewMember starts a chain of
 * DOTween delayed calls to OnTick, and each call schedules the next. Level events reuse one lazily
 * created event object each, while the other events build a fresh object per call and flush it at
 * once.
 */
using UnityEngine;
using System;

namespace DorteRia
{
	public class AppEventManager : SingletonForGameObject<AppEventManager>
	{
		[HideInInspector]public bool isNewMember;
		public bool hasFirstClick;
		public DateTime sessionStartTime;
		public bool hasInit;
		public bool hasPaused;


		FirstSessionTimeAppEvent _fsAppevent;
		LevelStartedAppEvent _lsAppevent;
		LevelFailedAppEvent _lfAppevent;
		LevelClearedAppEvent _lcAppevent;
		public AppEventManager()
		{
		}
		protected override void DorteRiaAwake()
		{
			init();
		}
		public void init ()
		{
			// hasInit turns repeat calls into no-ops, so the visit check and the tick chain are
			// not started twice.
			if(hasInit)return;
			CheckNewMember();
			AppEventUtil.recordSessionTime();
			hasInit = true;
			UnityEngine.Object.DontDestroyOnLoad(this);
		}
		void CheckNewMember()
		{
			// A missing hasVisited key reads as 0, so only a launch with no stored flag counts as
			// new; setting it to 1 below makes later launches skip this block.
			isNewMember = PlayerPrefs.GetInt("hasVisited", 0) == 0;
			if (isNewMember)
			{
				PlayerPrefs.SetString("WDate", DateTime.Now.ToString());
				PlayerPrefs.SetInt("hasVisited", 1);
				// Aligns the first tick to the next 5-second mark since startup. At 12.3 s,
				// multiplier is 3 and time is (int)2.7 = 2, then a tick follows every 5 s.
				int multiplier = Mathf.CeilToInt(Time.realtimeSinceStartup / 5.0f);
				int time = (int)(multiplier * 5 - Time.realtimeSinceStartup);

				_fsAppevent = new FirstSessionTimeAppEvent();
				_fsAppevent.multiplier = multiplier;
				// The true argument makes the delay ignore Time.timeScale, so ticks stay five real
				// seconds apart even when game time is slowed or stopped.
				DG.Tweening.DOVirtual.DelayedCall(time,OnTick ,true);
			}
		}

		public void OnTick()
		{
			// Returning without scheduling ends the tick chain for good, since nothing in this
			// class clears hasPaused.
			if (hasPaused)
				return;
        
			SingletonForGameObject<AppEventManager>.Instance.SessionTimeAppEventEveryFiveS();
			DG.Tweening.DOVirtual.DelayedCall(5,OnTick, true);
		}
		void OnApplicationPause(bool pauseStatus)
		{
			// Only new members have a tick chain running, so only they set the pause flag.
			if (pauseStatus && SingletonForGameObject<AppEventManager>.Instance.isNewMember)
				hasPaused = true;
		}

		public void SessionTimeAppEventEveryFiveS()
		{
			// _fsAppevent is created only in CheckNewMember for new members, and OnTick is what
			// reaches this call.
			_fsAppevent.makeAndFlushEvent();
        }

		public void InitialLoadingTime()
		{
			var app = new InitialLoadingTimeAppEvent();
			app.makeAndFlushEvent();
		}

		public void LevelStarted ()
		{
			// Each level event object is created on first use and reused by later calls.
			if(_lsAppevent ==null)
			{
				_lsAppevent = new LevelStartedAppEvent();
			}
			_lsAppevent.makeAndFlushEvent();
		}

		public void LevelCompleted()
		{
			if(_lcAppevent == null)
			{
				_lcAppevent = new LevelClearedAppEvent();
			}
			_lcAppevent.makeAndFlushEvent();
		}
		public void LevelFailed()
		{
			if(_lfAppevent == null)
			{
				_lfAppevent = new LevelFailedAppEvent();
			}
			_lfAppevent.makeAndFlushEvent();
		}
		public void EpisodeCompleted()
		{
			var app = new EpisodeCompletedAppEvent();
			app.makeAndFlushEvent();
		}

		public void UserFirstInput(string objectname_)
		{
			var app = new InitUserInputAppEvent();
			app.makeAndFlushEvent(objectname_);
			// hasFirstClick is set only after the input event has been flushed.
			hasFirstClick = true;
		}

        public void UserNameAsked()
		{
			var app = new UserNameAskedAppEvent();
			app.makeAndFlushEvent();
		}
		public void UserNameInput(string name_)
		{
			var app = new UserNameInputAppEvent();
			app.makeAndFlushEvent(name_);
		}
	}
}
