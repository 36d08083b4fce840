/*
 * Shows or hides a loading overlay through a CanvasGroup, either at once or with a half-second
 * alpha fade run by coroutines. Each call first stops the running fade, so a hide issued during a
 * fade-in cancels it and fades out from full alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia{

	public class LoadingHandler : MonoBehaviour {
		///////////////////////////////////////////////////////////////////////////////
		// Members
		public CanvasGroup canvasLoading;
		///////////////////////////////////////////////////////////////////////////////



		///////////////////////////////////////////////////////////////////////////////
		// Methods

		public void ShowLoading(bool bUseFadeEffect_ = true)
		{
			// This stops every coroutine on this component, not only the fades, so a new fade
			// never competes with an old one.
			StopAllCoroutines();
			if(bUseFadeEffect_ == true)
			{
				canvasLoading.gameObject.SetActive(true);
				StartCoroutine(FadeIn(canvasLoading));
			}
			else
			{
				canvasLoading.gameObject.SetActive(true);
				canvasLoading.alpha = 1;
			}
		}

		public void HideLoading(bool bUseFadeEffect_ = true)
		{
			StopAllCoroutines();
			if(bUseFadeEffect_ == true)
			{
				// The object stays active while fading out; FadeOut deactivates it when alpha
				// reaches 0.
				canvasLoading.gameObject.SetActive(true);
				StartCoroutine(FadeOut(canvasLoading));
			}
			else
			{
				canvasLoading.gameObject.SetActive(false);
			}
		}

		private IEnumerator FadeIn(CanvasGroup targetCanvas_)
		{
			targetCanvas_.gameObject.SetActive(true);
			// A fade-in always starts from alpha 0, whatever the current alpha is.
			targetCanvas_.alpha = 0f;
			float t = 0.0f;
			float fadeInTime = 0.5f;
			while (t < fadeInTime) {
				t += Time.deltaTime;
				// On the last frame t can pass fadeInTime. Mathf.Lerp clamps its factor, so alpha
				// ends at exactly 1.
				targetCanvas_.alpha = Mathf.Lerp (0.0f, 1.0f, t/fadeInTime);
				yield return null;
			}
		}

		private IEnumerator FadeOut(CanvasGroup targetCanvas_)
		{
			// The fade-out snaps to alpha 1 first, even if a fade-in was only partway done.
			targetCanvas_.alpha = 1f;
			float t = 0.0f;
			float fadeOutTime = 0.5f;
			while (t < fadeOutTime) {
				t += Time.deltaTime;
				targetCanvas_.alpha = 1- Mathf.Lerp (0.0f, 1.0f, t/fadeOutTime);
				yield return null;
			}
			targetCanvas_.gameObject.SetActive(false);
		}
		///////////////////////////////////////////////////////////////////////////////


	}
}
