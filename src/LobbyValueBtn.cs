/*
 * Button with a number label that can count up to a value, play a click sound and slide into
 * place. StartScene shows the button, records its position as homePosition and sets gap to 20.
 * AddClickListener wraps each callback with a sound, SetValue tweens the label, and EndScene
 * removes all click listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

namespace DorteRia
{
  [System.Serializable]
  public class LobbyValueBtn
  {
    public Button btn;
    public Text txt;

    public SlideType slideType;

    public Vector3 homePosition;
    public int gap;

    private int value;

    public void StartScene(bool show = true, bool ani = false)
    {
      Show(show, ani);

      homePosition = new Vector3();
      homePosition.x = btn.transform.localPosition.x;
      homePosition.y = btn.transform.localPosition.y;
      homePosition.z = btn.transform.localPosition.z;

      // This overwrites any gap set in the Inspector, so SetSlideValue must be called after
      // StartScene to change it.
      gap = 20;
    }

    public void SetSlideValue(int gap_, SlideType slideType_)
    {
      gap = gap_;
      slideType = slideType_;
    }

    public void AddClickListener(UnityAction OnClick)
    {
      // A null callback adds no listener, so no sound plays for it either.
      if(OnClick != null)
        btn.onClick.AddListener(
          delegate() {

            // The sound plays before the callback on every click.
            SingletonForGameObject<SoundManager>.Instance.sfx.Play("st_lobby_common_button");

            OnClick();
          }
        );
    }

    public void SetValue(int value, bool ani = true)
    {
      if(ani)
      {
        // Tweens the stored int from its current value to the target over one second and rewrites
        // the label on each update. For example, going from 3 to 10, the text steps through the
        // integers in between and ends at "10", and reading value mid-tween gives an intermediate
        // number.
        DOTween.To(
          () => this.value, 
          x => this.value = x, 
          value, 
          1f).OnUpdate(() => { 
            txt.text = this.value.ToString();
          });
      }
      else
      {
        // Without animation, the stored value and the label change at once.
        this.value = value;
        txt.text = value.ToString();
      }

    }

    public void Show(bool isShow_, bool hasAni = true)
    {
      btn.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same offset-and-return move as the character slide but lasting 0.8 s with OutExpo, using a
    /// fixed offset of 20 units.
    /// </summary>
    public void Slide(string direction = "tb")
    {
      int gap = 20;
      Vector3 pos = new Vector3();
      Vector3 prev = btn.transform.localPosition;

      pos.x = btn.transform.localPosition.x;
      pos.y = btn.transform.localPosition.y;
      pos.z = btn.transform.localPosition.z;

      if(direction == "tb")
      {
        pos.y += gap;
      }
      else if(direction == "lr")
      {
        pos.x += gap;
      }
      else if(direction == "rl")
      {
        pos.x -= gap;
      }
      else if(direction == "bt")
      {
        pos.y -= gap;
      }

      btn.transform.localPosition = pos;


      if(direction == "tb" || direction == "bt")
      {
        btn.transform.DOLocalMoveY(prev.y, 0.8f).SetEase(Ease.OutExpo);
      }
      else if(direction == "rl" || direction == "lr")
      {
        btn.transform.DOLocalMoveX(prev.x, 0.8f).SetEase(Ease.OutExpo);
      }
    }

    public void EndScene()
    {
      btn.onClick.RemoveAllListeners();
    }
  } 
}
