/*
 * Base popup component: Show activates the object and fires a one-shot show callback. Hide runs
 * OnHide, which fires a one-shot hide callback, shows any chained nextPopup and then deactivates
 * the object. Deactivation triggers OnDisable, which by default removes the popup from
 * PopupManager under assetName and destroys it. Subclasses hook Awake, disable and destroy through
 * the DorteRia virtuals, and may override Show and Hide while reusing ShowState/HideState and
 * OnShow/OnHide to keep the flag and callbacks consistent.
 */
using UnityEngine;

namespace DorteRia
{
    public class AbstractPopup : MonoBehaviour
    {
        /// <summary>
        /// Invoked once on the next OnShow and then cleared, so it must be assigned again before
        /// each Show that needs it.
        /// </summary>
        public DelegateOnShowComplete delegateOnShow;
        #region delegate OnShow
        public delegate void DelegateOnShowComplete();
        #endregion delegate OnShow
        #region delegate OnHide
        public delegate void DelegateOnHideComplete();
        public DelegateOnHideComplete delegateOnHide;
        #endregion delegate OnHide
        #region shared member variable
        /// <summary>
        /// Set by ShowState and cleared by HideState; IsHide also treats an object that is inactive
        /// in the hierarchy as hidden.
        /// </summary>
        protected bool bNowShow;
        protected Transform _trans;
        #endregion shared member variable

        #region protected member variable

        protected bool _bApplyAndroidBackButton = true;
        #endregion protected member variable
        #region private member variable

        private Vector3 _vecPosition;
        #endregion private member variable
        #region public property
        public bool destroyAfterUse { get; set; }
        public AbstractPopup nextPopup{ get; set; }
        public string assetBundleName { get;set; }
        public string assetName { get; set; }
        public bool isApplyAndroidBackButton
        {
            get { return _bApplyAndroidBackButton; }
        }
        #endregion public property

        #region monobehaviour
        /// <summary>
        /// destroyAfterUse is forced to true here before DorteRiaAwake runs, so a subclass that
        /// wants to keep its instance must clear it in that hook.
        /// </summary>
        void Awake()
        {
            destroyAfterUse = true;
            _bApplyAndroidBackButton = true;

            _trans = transform;
            _vecPosition = _trans.localPosition;

            DorteRiaAwake();
        }
        protected virtual void DorteRiaAwake() { }
        #endregion monobehaviour
        #region public method
        public virtual void Show()
        {
            ShowState();
            OnShow();
        }

        protected void ShowState()
        {
            bNowShow = true;
            gameObject.SetActive( true );
        }

        protected virtual void OnShow()
        {
            if( delegateOnShow != null )
            {
                delegateOnShow();
                delegateOnShow = null;
            }
        }

        public virtual void Hide()
        {
            HideImmediately();
        }

        public virtual void HideImmediately()
        {
            if ( IsHide() )
                return;

            HideState();
            OnHide();
        }

        /// <summary>
        /// Returns true when the flag is off or the object is inactive in the hierarchy, for
        /// example when a parent is disabled even though Show was called.
        /// </summary>
        public bool IsHide()
        {
            if (!bNowShow || ( false == gameObject.activeInHierarchy ) )
                return true;

            return false;
        }

        protected void HideState()
        {
            bNowShow = false;
        }

        /// <summary>
        /// Order matters: the callback and nextPopup.Show run while this object is still active,
        /// and SetActive(false) comes last because it triggers OnDisable, which may destroy the
        /// object.
        /// </summary>
        protected virtual void OnHide()
        {
            if( delegateOnHide != null )
            {
                delegateOnHide();
                delegateOnHide = null;
            }

            if ( null != nextPopup )
                nextPopup.Show();

            gameObject.SetActive( false );
        }

        public void SetAsLastSibling()
        {
            _trans.SetAsLastSibling();
        }

        public void SetAsFirstSibling()
        {
            _trans.SetAsFirstSibling();
        }
        /// <summary>
        /// Default back-button handling goes through Hide, so a subclass with an animated Hide also
        /// animates here.
        /// </summary>
        public virtual void AndroidBackButton()
        {
            Hide();
        }
        #endregion public method
        #region private method
        void OnDisable()
        {
            DorteRiaOnDisable();
        }
        protected virtual void DorteRiaOnDisable()
        {
            if( destroyAfterUse )
            {
                PopupManager.Instance.Remove( assetName );
                if( !string.IsNullOrEmpty( assetName ) )
                    GameObject.Destroy( gameObject );
                //unload instance 
                GameObject.Destroy( gameObject );
            }
        }
        void OnDestroy()
        {
            DorteRiaOnDestroy();
        }
        protected virtual void DorteRiaOnDestroy()
        {
            // Dropping the chained popup and the callbacks keeps a destroyed popup from holding
            // references to other objects.
            nextPopup = null;
            delegateOnHide = null;
            delegateOnShow = null;
        }
        #endregion private method

    }
}
