using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace DorteRia
{

    /// <summary>
    /// WWW를 만들어 Download를 받을시, 예외적으로 Update문 이후 Update문이 실행되어 ANR이 뜨는 현상을 막기 위한것.
    /// DorteRia에서 멀티큐 방식으로 뽑는 것에 대한 응용.
    /// </summary>
    public class UnityThread : SingletonForGameObject<UnityThread>
    {

        private List<Action> _listUnityThread;
        private List<Action<Hashtable>> _listUnityThreadParam;
        private List<Hashtable> _listParameter;

        /// <summary>
        /// The counts are taken when items are added, so the queue length stays fixed for the
        /// frame.
        /// </summary>
        private int _nThreadCount;
        private int _nThreadParamCount;

        protected override void DorteRiaAwake()
        {
            _listUnityThread = new List<Action>();
            _listUnityThreadParam = new List<Action<Hashtable>>();
            _listParameter = new List<Hashtable>();
            DontDestroyOnLoad(singletonInstance);
        }

        /// <summary>
        /// 기능 메소드. 추가 후 다음 프레임부터 실행됨.
        /// </summary>
        /// <param name="callback_">넣을 콜백</param>

        public void AddThread( Action callback_ )
        {
            _listUnityThread.Add( callback_ );
            _nThreadCount = _listUnityThread.Count;
        }

        //Parameter 버전
        public void AddThread( Hashtable param_, Action<Hashtable> callback_ )
        {
            _listParameter.Add( param_ );
            _listUnityThreadParam.Add( callback_ );
            _nThreadParamCount = _listUnityThreadParam.Count;
        }

        /// <summary>
        /// At most one item from each queue runs per frame. This spreads the work across frames
        /// instead of running it all in one Update.
        /// </summary>
        void Update()
        {
            //두개따로 실행하는 이유는 param가 필요없는 녀석도 있기 때문에..
            if( _nThreadCount > 0 )
            {
                --_nThreadCount;
                Action action = _listUnityThread[ 0 ];

                _listUnityThread.RemoveAt( 0 );

                if( action != null )
                {
                    action();
                }

            }

            if( _nThreadParamCount > 0 )
            {
                --_nThreadParamCount;

                Action<Hashtable> action = _listUnityThreadParam[ 0 ];

                _listUnityThreadParam.RemoveAt( 0 );

                // The parameter list is kept aligned with the callback list by index, so both must
                // always be removed together.
                Hashtable hashTable = _listParameter[ 0 ];
                _listParameter.RemoveAt( 0 );

                if( action != null )
                {
                    action( hashTable );
                }

            }

        }
    }
}
