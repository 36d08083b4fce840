using System;
using DorteRia;
using UnityEngine;

namespace DorteRiaTests
{
    public class LifeTests : EngineTest
    {
        // As a start would: the user's stores, then 5 lives that come back one every 10 s.
        static LifeManager Lives()
        {
            Singleton<LocalDataManager>.Instance.SetUID("u");
            PlayerPrefsManager.SetUID("u");
            LifeManager life = LifeManager.Instance;
            life.Initialize(5, 10f);
            life.StartTimer();
            return life;
        }

        [Fact]
        public void LivesComeBackWithTimeAndCountTheTimeTheGameWasAway()
        {
            LifeManager life = Lives();
            life.Decrease(1);
            EngineHost.Run(10.5f, 10);
            life.SetLifeAndRefreshSeconds();
            Assert.Equal(5, life.currentLife);

            life.Decrease(3);
            EngineHost.SendApplicationFocus(false);
            EngineHost.Step(0.1f);
            Singleton<LocalDataManager>.Instance.Write(DateTime.UtcNow.AddSeconds(-25));   // away for 25 s
            EngineHost.Reset();

            life = Lives();
            EngineHost.Step(0.1f);
            life.SetLifeAndRefreshSeconds();
            Assert.Equal(4, life.currentLife);      // lives at 10 s and 20 s; the next at 30 s
            Assert.InRange(life.GetNextChargeSeconds(), 3.5f, 5.5f);
            EngineHost.Run(3f, 10);
            life.SetLifeAndRefreshSeconds();
            Assert.Equal(4, life.currentLife);      // the timer ticks once a second, not twice
            EngineHost.Run(2.5f, 10);
            life.SetLifeAndRefreshSeconds();
            Assert.Equal(5, life.currentLife);
        }

        [Fact]
        public void ARestartWithNoSavedTimerWaitsAFullPeriod()
        {
            Lives().Decrease(1);
            EngineHost.Reset();         // quit without losing focus: the count is kept, no timer
            LifeManager life = Lives();
            EngineHost.Step(0.1f);
            life.SetLifeAndRefreshSeconds();
            Assert.Equal(4, life.currentLife);
            Assert.Equal(10f, life.GetNextChargeSeconds(), 0);
        }

        [Fact]
        public void ALifeLostBeforeTheSavedTimersAreReadBackKeepsAFullPeriod()
        {
            LifeManager life = Lives();
            life.Decrease(1);
            EngineHost.Run(10.5f, 10);
            life.SetLifeAndRefreshSeconds();            // full again: no timer
            EngineHost.SendApplicationFocus(false);     // an empty timer list is saved
            EngineHost.Step(0.1f);
            Singleton<LocalDataManager>.Instance.Write(DateTime.UtcNow.AddSeconds(-25));   // away for 25 s
            EngineHost.Reset();                         // closed while away
            Singleton<LocalDataManager>.Instance.Reset();
            TimerManager.Instance.SetInterval(1f);      // the timers wake before the user's storage is set

            life = Lives();
            life.Decrease(1);
            EngineHost.Run(0.5f, 10);
            life.SetLifeAndRefreshSeconds();
            Assert.Equal(4, life.currentLife);
            Assert.InRange(life.GetNextChargeSeconds(), 9f, 10f);
        }
    }
}
