/*
 * Tracks a count of lives that refills one at a time on a timer. The count is saved under
 * PlayerPrefsManager.LIFE, and a single TimerManager timer is registered under TIMER_ID.
 * Initialize must run before StartTimer, which loads the saved count and starts the timer when the
 * count is below the maximum. Decrease starts a cycle when the count drops from the maximum or
 * above to below it, Increase stops the timer at the maximum, and SetLifeAndRefreshSeconds turns
 * an expired or overdrawn timer into granted lives.
 */
using System;
using UnityEngine;

namespace DorteRia
{
/// <summary>
/// 캠페인 하트 관리
/// </summary>

public class LifeManager : SingletonForGameObject<LifeManager>
{
    /// <summary>
    /// Length of one recharge cycle in seconds, set by Initialize.
    /// </summary>
    private float _nChargeTotalSeconds = 0f;
    private float _nNextChargeSeconds = 0f;

    private int _nMaxLife;              //무료 최대 하트 개수
    private int _nCurrentLife;          //현재 하트 개수

    /// <summary>
    /// Fixed id of this class's recharge timer in TimerManager; Regist refuses an id already in
    /// use.
    /// </summary>
    private const int TIMER_ID = 1999999997;

    public int currentLife
    {
        get
        {
            return _nCurrentLife;
        }
    }

    public void Initialize(int nMaxLife_, float nChargeSeconds_)
    {
        _nMaxLife = nMaxLife_;
		_nChargeTotalSeconds = nChargeSeconds_;
    }

    //타이머 시작 할 때
    public void StartTimer()
    {
        _nCurrentLife = PlayerPrefsManager.GetInt(PlayerPrefsManager.LIFE, _nMaxLife);
		if(_nCurrentLife < _nMaxLife)
        {
	        if(SingletonForGameObject<TimerManager>.Instance.IsUse(TIMER_ID) == false)
	        {
	            SingletonForGameObject<TimerManager>.Instance.Regist(TIMER_ID, _nChargeTotalSeconds);
	        }
        }
    }

    public void Increase(int nCount_)
    {
        _nCurrentLife += nCount_;
        PlayerPrefsManager.SetInt(PlayerPrefsManager.LIFE, _nCurrentLife);

       	if(IsFreeChargeMax() == true)
        {
            SingletonForGameObject<TimerManager>.Instance.Unregist(TIMER_ID);
        }
        else if(SingletonForGameObject<TimerManager>.Instance.GetRemainSeconds(TIMER_ID) <= 0f)
        {
            // Below the maximum with the timer at or under zero, or unregistered, which reads as
            // 0: a fresh full cycle starts for the next life.
            SingletonForGameObject<TimerManager>.Instance.Unregist(TIMER_ID);
            SingletonForGameObject<TimerManager>.Instance.Regist(TIMER_ID, _nChargeTotalSeconds);
        }
    }

    public void Decrease(int nCount_)
    {
            int nCurrentLifeBefore = _nCurrentLife;
            if(_nCurrentLife > 0)
            {
                // Clamped at zero, so 1 minus 3 gives 0.
                _nCurrentLife -= nCount_;
                if(_nCurrentLife < 0)
                {
                    _nCurrentLife = 0;
                }
            }
            

            // Only the step from full or above to below full registers a new cycle.
            if(nCurrentLifeBefore >= _nMaxLife && _nCurrentLife < _nMaxLife)
            {
                SingletonForGameObject<TimerManager>.Instance.Regist(TIMER_ID, _nChargeTotalSeconds);
            }
            PlayerPrefsManager.SetInt(PlayerPrefsManager.LIFE, _nCurrentLife);
    }

    public void SetLifeAndRefreshSeconds()
    {
        if(_nCurrentLife >= _nMaxLife)
        {
            return;
        }

        float nNextChargeSeconds = GetNextChargeSeconds();
        int nOverLifeCount = 0;
        float nOverSeconds = 0;
        if(nNextChargeSeconds <= 0)
        {
            nOverLifeCount = 1;
            nOverSeconds = 0;
            //min 유지 남은시간이 0 보다 작다면 다음 시간 만큼 + 1 증가
            if(nNextChargeSeconds < 0)
            {
                // With 300-second cycles, a remaining time of -650 gives FloorToInt(-2.17) = -3,
                // so 3 lives; from 1 of 5 that makes 4, and -650 % 300 = -50 carries into the next
                // cycle.
                nOverLifeCount = Mathf.Abs(Mathf.FloorToInt(nNextChargeSeconds / _nChargeTotalSeconds));
                if(nOverLifeCount <= 0)
                {
                    nOverLifeCount = 1;
                }
            }
            
            if(_nCurrentLife + nOverLifeCount >= _nMaxLife)
            {
                // Capped so the count stops exactly at the maximum, and no leftover time is
                // carried.
                nOverLifeCount = _nMaxLife - _nCurrentLife;
            }
            else
            {
                nOverSeconds = nNextChargeSeconds % _nChargeTotalSeconds;
            }

            if(nOverLifeCount>0) { Increase(nOverLifeCount); }

            // The negative leftover shortens the full cycle that Increase just restarted: 300 +
            // (-50) leaves 250 seconds.
            if(IsFreeChargeMax() == false && nOverSeconds < 0)
            {
                RefreshChargeSeconds(nOverSeconds);
            }
        }
    }

    public bool IsFreeChargeMax()
    {
        return (_nCurrentLife >= _nMaxLife);
    }

    //무료 하트회복의 대한 남은시간
    //남은 시간 타이머
    public float GetNextChargeSeconds()
    {
        return SingletonForGameObject<TimerManager>.Instance.GetRemainSeconds(TIMER_ID);
    }

    private void RefreshChargeSeconds(float nOverSeconds_)
    {
        float nSeconds = _nChargeTotalSeconds + nOverSeconds_;
        SingletonForGameObject<TimerManager>.Instance.Modify(TIMER_ID, nSeconds);
    }
 }
}
