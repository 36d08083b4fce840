/*
 * Popup that plays Mecanim show and hide states while a POPUP_ANIMATION cover is up, and completes
 * the base show or hide only when the animation calls back. Without an Animator, completion waits
 * one frame instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;

namespace DorteRia
{
    public class AnimatorPopup : AbstractPopup
    {
        public Animator animatorRoot;

        private const string POPUP_SHOW_ANIMATION_NAME = "popup_animator_show";
        private const string POPUP_HIDE_ANIMATION_NAME = "popup_animator_hide";

        #region public method
        public override void Show()
        {
            ShowState();
            // The cover is requested with a 0.5 second delay, and OnShow hides it once the show
            // animation finishes.
            CoverManager.Instance.ShowDelay(CoverManager.E_Type.POPUP_ANIMATION, false, 0.5f);
            if ( animatorRoot == null )
            {
                 StartCoroutine( DelayCoroutine( OnShow ) );
            }
            else
            {
                AnimationPlayer.PlayMecanim( animatorRoot, POPUP_SHOW_ANIMATION_NAME, OnShow );
            }
        }
        /// <summary>
        /// Waits one frame before running the action, so completion without an Animator is still
        /// asynchronous, like the animated path.
        /// </summary>
        private IEnumerator DelayCoroutine( Action action_ )
        {
            yield return null;
            action_();
        }
        protected override void OnShow()
        {
            CoverManager.Instance.Hide( CoverManager.E_Type.POPUP_ANIMATION );
            base.OnShow();
        }
        /// <summary>
        /// The flag is cleared at once, so repeated Hide calls are ignored while the hide animation
        /// plays; HideImmediately is not overridden and skips both the animation and the cover.
        /// </summary>
        public override void Hide()
        {
            if ( IsHide() )
                return;
            HideState();
            CoverManager.Instance.ShowImmediately( CoverManager.E_Type.POPUP_ANIMATION, false );

            if ( animatorRoot == null )
            {
                StartCoroutine( DelayCoroutine( OnHide ) );
            }
            else
            {
                AnimationPlayer.PlayMecanim( animatorRoot, POPUP_HIDE_ANIMATION_NAME, OnHide );
            }
        }

        protected override void OnHide()
        {
            CoverManager.Instance.Hide( CoverManager.E_Type.POPUP_ANIMATION );
            base.OnHide();
        }
        #endregion public method

    }
}
