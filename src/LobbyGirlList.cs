/*
 * Shows one character object inside a container and animates it. StartScene adopts an existing
 * child named "000" if there is one, and Change replaces the shown object with a fresh instance
 * from the list. Slide offsets the object and tweens it back, and Fun swaps its "char" child for
 * "charLove" for one second. Slide, Fun and Normal all use current, so StartScene must have found
 * "000" or Change must have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

namespace DorteRia
{
  [System.Serializable]
  public class LobbyGirlList
  {
    public GameObject container;
    public List<GameObject> list;

    private GameObject current = null;

    public void StartScene()
    {
      // With no "000" child, current stays null until Change is called.
      if(container.transform.Find("000") != null)
      {
        current = container.transform.Find("000").gameObject;
      }
    }

	public void Change(int id)
    {
      // A Unity object tests false when it is null or destroyed, so only a live instance is
      // destroyed here.
      if(current) GameObject.Destroy(current);

      current = null;
      // The list is indexed from 1 by id: id 1 uses list[0], and id 0 or an id above the list's
      // Count throws.
      current = GameObject.Instantiate(list [id - 1]);

      current.transform.parent = container.transform;
      current.transform.localPosition = Vector3.zero;

      Normal();
    }

    public void Slide(string direction = "tb")
    {
      int gap = 20;
      // Completing any running tween on the transform first snaps it to its end position, so prev
      // below is the resting spot rather than a point partway through the animation.
      DOTween.Kill(current.transform, true);
      Vector3 pos = new Vector3();
      Vector3 prev = current.transform.localPosition;

      pos.x = current.transform.localPosition.x;
      pos.y = current.transform.localPosition.y;
      pos.z = current.transform.localPosition.z;

      // "tb" starts 20 units above and drops back, "bt" starts below, "lr" starts to the right and
      // "rl" to the left. Any other string moves nothing and starts no tween.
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

      current.transform.localPosition = pos;


      if(direction == "tb" || direction == "bt")
      {
        current.transform.DOLocalMoveY(prev.y, 0.6f).SetEase(Ease.OutBack);
      }
      else if(direction == "rl" || direction == "lr")
      {
        current.transform.DOLocalMoveX(prev.x, 0.6f).SetEase(Ease.OutBack);
      }
    }

    public void Fun()
    {
      current.transform.Find("char").gameObject.SetActive(false);
      current.transform.Find("charLove").gameObject.SetActive(true);

      // The trailing true makes the delay ignore Time.timeScale. The check skips Normal if current
      // was destroyed or replaced during that second.
      DOVirtual.DelayedCall(1, () => {
        if(current) Normal();
      }, true);
    }

    public void Normal()
    {
      current.transform.Find("char").gameObject.SetActive(true);
      current.transform.Find("charLove").gameObject.SetActive(false);
    }

    public void EndScene()
    {
      // Only drops the reference; the instance itself is not destroyed here.
      current = null;
    }
  }
}
