/*
 * Two generic pools that hand out reused objects: ObjectPool for plain types created with new, and
 * ObjectPoolGameObject for MonoBehaviour components that are created on new GameObjects or cloned
 * from a template. Each pool keeps an available list and an in-use list; Get takes the first
 * available item or makes a new one and records it as in use, and Release moves it back. The lists
 * are static, so every instance of a pool for the same T shares them, while each T has its own
 * pair.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace DorteRia
{
    public sealed class ObjectPool<T> : Singleton<ObjectPool<T>> where T : new()
    {
        #region private member variable
        private static List<T> _available = new List<T>();
        private static List<T> _inUse = new List<T>();
        #endregion private member variable
        #region public property
        public List<T> available
        {
            get { return _available; }
        }
        public List<T> inUse
        {
            get { return _inUse; }
        }
        #endregion public property

        #region public method
        public T Get()
        {
            T item;
            if ( _available.Count > 0 )
            {
                // Taken from the front; a null entry is dropped and Get retries, so stored nulls
                // are discarded one by one until a real item is found or the list is empty.
                item = _available[ 0 ];
                _available.RemoveAt( 0 );
                if ( null == item )
                    return Get();
            }
            else
                item = new T();

            _inUse.Add( item );

            return item;
        }

        public void Release( T item_ )
        {
            // An item that is already available is ignored, so releasing it twice does not add a
            // duplicate.
            lock ( _available )
            {
                if ( false == _available.Contains( item_ ) )
                {
                    _available.Add( item_ );
                    if ( _inUse.Count > 0 )
                        _inUse.Remove( item_ );
                }
            }
        }

        public void ReleaseAll()
        {
            // Each Release removes the current first in-use item, so reading index 0 nCount times
            // walks the list; with three items in use, three calls release them in order.
            int nCount = _inUse.Count;
            for ( int n = 0; n < nCount; ++n )
                Release( _inUse[ 0 ] );

            _inUse.Clear();
        }

        public void Clear()
        {
            _inUse.Clear();
            _available.Clear();
        }

        /// <summary>
        /// Drops the item from whichever list holds it, checking available first; the item is
        /// neither destroyed nor returned to the pool.
        /// </summary>
        public void Remove( T item_ )
        {
            if ( _available.Contains( item_ ) )
                _available.Remove( item_ );
            else
            if ( _inUse.Contains( item_ ) )
                _inUse.Remove( item_ );
        }
        #endregion public method
    } 

    public class ObjectPoolGameObject<T> : Singleton<ObjectPoolGameObject<T>> where T : MonoBehaviour
    {
        #region private member variable
        protected static List<T> _available = new List<T>();
        protected static List<T> _inUse = new List<T>();
        #endregion private member variable
        #region public property
        public List<T> available
        {
            get { return _available; }
        }
        public List<T> inUse
        {
            get { return _inUse; }
        }
        #endregion public property

        #region public method
        public T Get()
        {
            return Get( null );
        }

        /// <summary>
        /// item_ is a template used only when nothing is available: null builds a new GameObject
        /// with T added, otherwise Instantiate clones the template. A pooled item is returned as it
        /// is, so its setup may differ from the template.
        /// </summary>
        public T Get( T item_ )
        {
            T item = null;
            if( _available.Count > 0 )
            {
                item = _available[ 0 ];
                _available.RemoveAt( 0 );
                // Unity's null check is also true for a destroyed component, so destroyed entries
                // are skipped.
                if( item == null )
                    return Get( item_ );
            }
            else
            if( item_ == null )
            {
                GameObject go = new GameObject();
                item = go.AddComponent<T>();
            }
            else
            {
                //Clone
                item = MonoBehaviour.Instantiate( item_ ) as T;
            }
            _inUse.Add( item );

            return item;
        }

        public void Release( T item_  )
        {
            lock ( _available )
            {
                if( false == _available.Contains( item_ ) )
                {
                    _available.Add( item_ );
                    if( _inUse.Count > 0 )
                        _inUse.Remove( item_ );
                }
            }
        }

        public void ReleaseAll()
        {
            int nCount = _inUse.Count;
            for( int n = 0; n < nCount; ++n )
                Release( _inUse[ 0 ] );

            _inUse.Clear();
        }

        public void Clear()
        {
            _inUse.Clear();
            _available.Clear();
        }

        public void Remove( T item_ )
        {
            if( _available.Contains( item_ ) )
                _available.Remove( item_ );
            else
            if( _inUse.Contains( item_ ) )
                _inUse.Remove( item_ );
        }

        /// <summary>
        /// Destroys the GameObjects of every tracked item but leaves both lists unchanged; Clear
        /// empties them.
        /// </summary>
        public void DestroyAll()
        {
            int n = 0;
            int nCount = _inUse.Count;
            for( n = 0; n < nCount; ++n )
                if( _inUse[ n ].gameObject != null )
                    MonoBehaviour.Destroy( _inUse[ n ].gameObject );
            nCount = _available.Count;
            for( n = 0; n < nCount; ++n )
                if( _available[ n ].gameObject != null )
                    MonoBehaviour.Destroy( _available[ n ].gameObject );
        }
        #endregion public method
    } 
}
