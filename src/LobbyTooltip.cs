/*
 * Tooltip panel with up to three text lines that fades a CanvasGroup in and out with DOTween.
 * StartScene must run first: it hides the container and caches the CanvasGroup. Show chooses
 * between a fade and an instant toggle. With autoHide set, a finished fade-in schedules a fade-out
 * after delay seconds. All tweens target the container, so each new show or hide can kill the one
 * before it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace DorteRia
{
  [System.Serializable]
  public class LobbyTooltip
  {
    public GameObject container;

    /// <summary>
    /// Hidden from the Inspector, so these fields keep their code defaults unless script sets them.
    /// </summary>
    [HideInInspector] public bool autoHide = false;
    [HideInInspector] public float delay = 1f;
    [HideInInspector] public float playTime = 0.2f;


    public Text txt1;
    public Text txt2;
    public Text txt3;

    private CanvasGroup canvasGroup;

    public void StartScene()
    {
      container.SetActive(false);
      canvasGroup = container.GetComponent<CanvasGroup>();
    }

    public void SetScript(string txt1 = null, string txt2 = null, string txt3 = null)
    {
      // Null leaves that line's current text; an empty string clears it.
      if(txt1 != null) this.txt1.text = txt1;
      if(txt2 != null) this.txt2.text = txt2;
      if(txt3 != null) this.txt3.text = txt3;
    }

    public void Show(bool isShow_, bool hasAni_ = true)
    {
      if(isShow_)
        Appear(hasAni_);
      else
        DisAppear(hasAni_);
    }

    private void Appear(bool ani = true)
    {
      if(ani && canvasGroup != null)
      {
        container.SetActive(true);
        canvasGroup.alpha = 0;

        // Kills the previous fade and any pending auto-hide call, since both target the container,
        // so an old timer cannot hide a freshly shown tooltip.
        DOTween.Kill(container);

        DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1f, playTime).SetTarget(container).OnComplete(() => {
          
          if(autoHide)
          {
            DOVirtual.DelayedCall(delay, () => {
              DisAppear();
            }, true).SetTarget(container);
          }         
        });
      }
      else
      {
        // Without animation, alpha is forced to 1 so that a panel left at 0 by an earlier fade-out
        // becomes visible.
        canvasGroup.alpha = 1;
        container.SetActive(true);
      }
    }

    private void DisAppear(bool ani = true)
    {
      if(ani && canvasGroup != null)
      {
        DOTween.Kill(container);

        DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0f, playTime).SetTarget(container).OnComplete(() => {
          container.SetActive(false);
          canvasGroup.alpha = 0;
        });
      }
      else
      {
        container.SetActive(false);
      }
    }

    public void EndScene()
    {
      // Cancels Invoke calls on the DorteRiaDK singleton; the DOTween calls started here are
      // separate.
      SingletonForGameObject<DorteRiaDK>.Instance.CancelInvoke();
    }
  }
}
