/*
 * Queues notices about unfinished purchases, read from PlayerPrefs flags, and shows them one after
 * another. Each ShowBySequence call takes the front of the queue and handles it; the handlers'
 * callbacks call ShowBySequence again, so the queue advances only as each step finishes. Once the
 * queue is empty, the callback from SetOnComplete runs once and is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// NOTE 일반적인 순차적 로직
/*     1. 각 상황(listQueueType)마다 notice의 인자들을 셋팅한다.
       2. 각 콜백에 ShowBySequence를 호출하도록 셋팅한다.
 */
namespace DorteRia
{
    public class SequenceNotice : Singleton<SequenceNotice>
    {
        public enum E_Type
        {
            REMAIN_TRANSACTION_ERROR_MARKET = 0,
            REMAIN_TRANSACTION_ERROR_SERVER
        }

        List<E_Type> _listQueueType;

        System.Action _onComplete;

        public SequenceNotice() : base()
        {
            _listQueueType = new List<E_Type>();

            Reset();
        }

        public void Reset()
        {
            // Clearing first means Reset drops anything added by Insert and rereads only the
            // stored flags.
            _listQueueType.Clear();
            AddAllList();
        }

        private void Add(E_Type eType_)
        {
            if (!_listQueueType.Contains(eType_))
            {
                _listQueueType.Add(eType_);
            }
        }

        /// <summary>
        /// Puts the type at the front so it is shown next; a type already queued keeps its place.
        /// </summary>
        public void Insert(E_Type eType_)
        {
            if (!_listQueueType.Contains(eType_))
            {
                _listQueueType.Insert(0, eType_);
            }
        }

        public void SetOnComplete(System.Action onComplete_)
        {
            _onComplete = onComplete_;
        }

        public void ShowBySequence()
        {
            if (_listQueueType.Count > 0)
            {
                E_Type eType = _listQueueType[0];
                _listQueueType.RemoveAt(0);
                ShowBySequence(eType);
            }
            else
            {
                if (_onComplete != null)
                {
                    _onComplete();
                    _onComplete = null;
                }
            }
        }
        private void AddAllList()
        {
            //이전에 미완성된 구매 존재 시 팝업 출력
            if (PlayerPrefsManager.GetInt("shop_errMarket", -999) != -999)
            {
                Add(E_Type.REMAIN_TRANSACTION_ERROR_MARKET);
            }

            //인앱 결제 피드백을 정상적으로 받지 못해 클라에서 복원할 수 없는 구매가 있는 경우
            if (PlayerPrefsManager.GetInt("shop_errServer", -999) != -999)
            {
                Add(E_Type.REMAIN_TRANSACTION_ERROR_SERVER);
            }
        }


        private void ShowBySequence(E_Type eType_)
        {
            switch (eType_)
            {
                case E_Type.REMAIN_TRANSACTION_ERROR_MARKET:
                    // The cover is raised under its own key while the purchaser initializes; the
                    // success callback hides that key and moves on, and the failure callback shows
                    // a popup whose close moves on.
                    SingletonForGameObject<CoverManager>.Instance.ShowImmediately(CoverManager.E_Type.IN_APP_PURCHASE_CONSUME);
                    
                    SingletonForGameObject<InAppPurchaser>.Instance.Initialize(() =>
                    {
                        SingletonForGameObject<CoverManager>.Instance.Hide(CoverManager.E_Type.IN_APP_PURCHASE_CONSUME);
                        Singleton<SequenceNotice>.Instance.ShowBySequence();
                    }, (strProductID_) =>
                    {
                        PopupCommon popup = PopupManager.Instance.Show<PopupCommon>();
                        popup.SetType(SingletonForGameObject<TableManager>.Instance.GetstringtableRow(120007).GetLocalString(), Singleton<SequenceNotice>.Instance.ShowBySequence);
                    });
                    break;
                case E_Type.REMAIN_TRANSACTION_ERROR_SERVER:
                    SingletonForGameObject<InAppPurchaser>.Instance.SendPurchaseDataToGameServer();
                    break;
            }
        }
    }
}
