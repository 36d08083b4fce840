/*
 * Runs countdown timers keyed by non-negative int ids and reuses TimerItem objects from a pool.
 * One coroutine subtracts the interval from every unfinished timer and then waits one interval,
 * while the app has focus. Regist starts that coroutine when the first timer arrives, and
 * ReleaseAtPool stops it when the last one leaves. On focus loss the UTC time and the active
 * timers are saved through LocalDataManager and ticking stops; on focus gain, and once at Awake,
 * the saved timers are restored and the time spent away is subtracted from them. Finished timers
 * stay registered until Unregist, so callers read remainSeconds at or below zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
/// <summary>
/// One countdown: its id, set to -1 while pooled, and the seconds left, which can go below zero.
/// </summary>
[Serializable]
public class TimerItem
{
    public int id;
    public float remainSeconds;

    public TimerItem()
    {
    }

    public void Decrease(float nDiff_)
    {
        remainSeconds -= nDiff_;
    }

    public bool IsComplete()
    {
        // Zero counts as complete, so a timer reaching exactly 0 stops ticking.
        return (remainSeconds <= 0f);
    }
}

/// <summary>
/// A List subclass marked Serializable, used as the stored type for the saved timers in
/// LocalDataManager's generic calls.
/// </summary>
[Serializable]
public class SerializableList<T> : List<T>
{}

public class TimerManager : SingletonForGameObject<TimerManager>
{
    //안쓰는(대기) TimerItem List
    private List<TimerItem> _listTimerItemPool = null;
    //사용중인 TimerItem Dictionary - Key : TimerItem.id
    private Dictionary<int, TimerItem> _dicTimerItemUse = null;

    /// <summary>
    /// Snapshot buffer, cleared and refilled on every focus loss.
    /// </summary>
    private SerializableList<TimerItem> _listTimerItemSaved = null;

    //타이머 Coroutine
    private Coroutine _coroutineTimer = null;
    //interval
    private float _nInterval = 1f;

    //CheckDateCoroutine() 에서 focus 상태에 따라 시간을 갱신 하도록
    private bool _bFocus = false;

    protected override void DorteRiaAwake()
    {
        base.DorteRiaAwake();

        _dicTimerItemUse = new Dictionary<int, TimerItem>();
        _listTimerItemPool = new List<TimerItem>();
        _listTimerItemSaved = new SerializableList<TimerItem>();

        // Restores timers saved earlier; it first waits for LocalDataManager, so it can finish
        // well after Awake returns.
        StartCoroutine(OnFocusInCoroutine());
        _bFocus = true;
    }

    //deltatime_ seconds
    public void SetInterval(float nInterval_)
    {
        _nInterval = nInterval_;
    }

    private IEnumerator CheckDateCoroutine()
    {
        while(true)
        {                
            if(_bFocus == true)
            {
                var enumDic = _dicTimerItemUse.GetEnumerator();
                while(enumDic.MoveNext())
                {
                    var timerItem = enumDic.Current.Value;
                    if(null != timerItem)
                    {
                        if(false == timerItem.IsComplete())
                        {
                            // Subtracts the nominal interval, not measured time, so the last tick
                            // can overshoot: 0.4 seconds left with a 1-second interval becomes
                            // -0.6.
                            timerItem.Decrease(_nInterval);
                        }
                    }
                }
            }

            // _nInterval is read on each loop, so SetInterval takes effect from the next wait.
            yield return YieldInstructionCache.WaitForSeconds(_nInterval);
        }
    }

    public void Regist(int nID_, float nRemainSeconds_)
    {
        // Negative ids are refused, which keeps the -1 given to pooled items apart from live ids.
        if(nID_ < 0)
        {
            Debug.LogError("nID_ 파라미터를 음수로 세팅할 수 없습니다.");
            return;
        }

        if(true == this.IsUse(nID_))
        {
            Debug.LogError(nID_ + "는 이미 사용하고 있는 id입니다. 다른 id를 설정해주세요.");
            return;
        }
        
        // A registration into an empty dictionary starts the tick coroutine.
        if(_dicTimerItemUse.Count == 0)
        {
            _coroutineTimer = this.StartCoroutine(CheckDateCoroutine());
        }

        var timerItem = this.GetTimerItem();
        timerItem.id = nID_;
        timerItem.remainSeconds = nRemainSeconds_;
        _dicTimerItemUse.Add(timerItem.id, timerItem);
    }

    public bool IsUse(int nID_)
    {
        return _dicTimerItemUse.ContainsKey(nID_);
    }

    public void Modify(int nID_, float nRemainSeconds_)
    {
        if(this.IsUse(nID_) == true)
        {
            // Unknown ids are ignored.
            _dicTimerItemUse[nID_].remainSeconds = nRemainSeconds_;
        }
    }

    public void Unregist(int nID_)
    {
        if(this.IsUse(nID_) == true)
        {
            this.ReleaseAtPool(nID_);
        }
    }

    /// <summary>
    /// An unregistered id reads as 0.
    /// </summary>
    public float GetRemainSeconds(int nID_)
    {
        if(true == _dicTimerItemUse.ContainsKey(nID_))
        {
            return _dicTimerItemUse[nID_].remainSeconds;
        }

        return 0f;

    }

    private TimerItem GetTimerItem()
    {
        TimerItem timerItem;
        // Takes the first pooled item if there is one; the caller overwrites both of its fields.
        if(_listTimerItemPool.Count > 0)
        {
            timerItem = _listTimerItemPool[0];
            _listTimerItemPool.RemoveAt(0);
        }
        else
        {
            timerItem = new TimerItem();
        }   

        return timerItem;
    }

	#region application  life cycle
    /// <summary>
    /// Each focus change starts its own coroutine, and both wait for LocalDataManager before
    /// touching saved data.
    /// </summary>
    private void OnApplicationFocus(bool focus) 
    {
        _bFocus = focus;
        if(true==focus)
        {
            StartCoroutine(OnFocusInCoroutine());
        }
        else if(false==focus)
        {
            StartCoroutine(OnFocusOutCoroutine());
        }
    }

    /// <summary>
    /// Applies the wall-clock time spent out of focus to every unfinished saved timer. That can
    /// leave remainSeconds strongly negative for LifeManager to consume.
    /// </summary>
    private IEnumerator OnFocusInCoroutine()
    {
        yield return StartCoroutine(WaitForLocalDataManager());

		DateTime dateSaved;
		//이전 할당 데이터 가져오기.
        if(Singleton<LocalDataManager>.Instance.Open<DateTime>(out dateSaved))
        {            
            TimeSpan timeSpanDiff = DateTime.UtcNow - dateSaved;
            float nDiff = Convert.ToSingle(timeSpanDiff.TotalSeconds);

            SerializableList<TimerItem> listTimerItemSaved = null;
            // Both the saved time and the saved list must open; the list is deleted once read,
            // while the saved time stays.
            if(Singleton<LocalDataManager>.Instance.Open<SerializableList<TimerItem>>(out listTimerItemSaved) == true)
            {
                //이전 할당 데이터 삭제
                Singleton<LocalDataManager>.Instance.Delete<SerializableList<TimerItem>>();

                int nCount = listTimerItemSaved.Count;

                // The saved timers replace the in-memory ones of the same id; a timer registered
                // since then stays. Duplicate ids in the saved data keep only the first entry.
                for(int i = 0; i < nCount; i++)
                {
                    // In-memory items with these ids leave the dictionary without returning to the
                    // pool.
                    _dicTimerItemUse.Remove(listTimerItemSaved[i].id);
                }
                for(int i = 0; i < nCount; i++)
                {
                    if(_dicTimerItemUse.ContainsKey(listTimerItemSaved[i].id) == false)
                    {
                        _dicTimerItemUse.Add(listTimerItemSaved[i].id, listTimerItemSaved[i]);
                    }
                }

                // The elapsed time is applied only to the restored timers, when at least one timer
                // is registered, and the tick coroutine restarts first.
                if(this.StartTimer() == true)
                {
                    var enumList = listTimerItemSaved.GetEnumerator();
                    while(enumList.MoveNext())
                    {
                        var timerItem = enumList.Current;
                        if(null != timerItem)
                        {
                            if(false == timerItem.IsComplete())
                            {
                                // A timer saved with 120 seconds left and 200 seconds away now
                                // holds -80.
                                timerItem.Decrease(nDiff);
                            }
                        }
                    }
                }
            }
        }
    }

    private IEnumerator OnFocusOutCoroutine()
    {
        yield return StartCoroutine(WaitForLocalDataManager());
        // The time is written before the list, and both saving and restoring use UTC.
        Singleton<LocalDataManager>.Instance.Write<DateTime>(DateTime.UtcNow);

        // The snapshot holds the live TimerItem objects, not copies.
        _listTimerItemSaved.Clear();
        //DicTimerItemUse 저장
        var enumDic = _dicTimerItemUse.GetEnumerator();
        while(enumDic.MoveNext())
        {
            var timerItem = enumDic.Current.Value;
            if(null != timerItem)
            {
                _listTimerItemSaved.Add(timerItem);
            }
        }
        Singleton<LocalDataManager>.Instance.Write<SerializableList<TimerItem>>(_listTimerItemSaved);

        // Ticking stops while unfocused; the time away is applied on return instead.
        this.StopTimer();
    }

    private IEnumerator WaitForLocalDataManager()
    {
        while(true)
        {
            if(Singleton<LocalDataManager>.Instance.IsReady() == true)
            {
                yield break;
            }

            // Polls once per frame until ready.
            yield return null;
        }
    }
	#endregion

    private void ReleaseAtPool(int nID_)
    {
        if(_dicTimerItemUse.ContainsKey(nID_) == true)
        {
            // Marked -1 before pooling, a value Regist never accepts.
            _dicTimerItemUse[nID_].id = -1;
            _listTimerItemPool.Add(_dicTimerItemUse[nID_]);

            _dicTimerItemUse.Remove(nID_);
            if(_dicTimerItemUse.Count == 0)
            {
                // Removing the last timer stops the coroutine, so the next Regist starts it again.
                this.StopTimer();
            }
        }
    }

    private bool StartTimer()
    {
        int nCount = _dicTimerItemUse.Count;
        // Stops any running coroutine first, so the restart does not leave the old tick loop
        // running beside a new one.
        this.StopTimer();
        if(nCount > 0)
        {
            _coroutineTimer = this.StartCoroutine(CheckDateCoroutine());

        }


        // Reports whether any timer is registered, which decides whether the time away is applied.
        return (nCount > 0);
    }

    private void StopTimer()
    {
        // Does nothing when no coroutine is running.
        if(null != _coroutineTimer)
        {
            this.StopCoroutine(_coroutineTimer);
            _coroutineTimer = null;
        }
    }
}
}
