/*
 * Turns pointer input into board touch events. Awake picks the mobile or desktop handler once, and
 * Update calls it each frame. Only the first touch or the left mouse button counts. The screen
 * point is raycast in 2D; a hit collider's object goes to ControlManager as a begin or drag, and a
 * miss sends TouchOff.
 */
using UnityEngine;

namespace DorteRia
{
	public class InputModule : MonoBehaviour
	{
		private delegate void InputEvent();

		private InputEvent inputEvent;

		private RaycastHit2D hit;

		private void Awake()
		{
			if(Application.isMobilePlatform)
				inputEvent = new InputEvent(MobileUpdate);
			else
				inputEvent = new InputEvent(DesktopUpdate);
		}

		private void Update()
		{
			inputEvent();
		}

		private void MobileUpdate()
		{
			// Frames with no touch send nothing, so TouchOff is sent only when a press or drag is
			// over no collider.
			if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				Touch touch = Input.GetTouch(0);
				InputTouch(true, touch.position);
			}
			else if(Input.touchCount > 0)
			{
				Touch touch = Input.GetTouch(0);
				InputTouch(false, touch.position);
			}
		}

		private void DesktopUpdate()
		{
			if(Input.GetMouseButtonDown(0))
			{
				InputTouch(true, Input.mousePosition);
			}
			else if(Input.GetMouseButton(0))
			{
				InputTouch(false, Input.mousePosition);
			}
		}

		private void InputTouch(bool isBegan, Vector3 position)
		{
			var rayOrigin = (Vector2)SingletonForGameObject<Container>.Instance.gameCamera.ScreenPointToRay(position).origin;

			// A zero direction makes the cast test only the colliders under the point.
			hit = Physics2D.Raycast(rayOrigin, Utils.v2Zero);

			if(hit.transform)
			{
				if(isBegan)
				{
					SingletonForGameObject<ControlManager>.Instance.TouchBegin(hit.transform.gameObject);
				}
				else
				{
					SingletonForGameObject<ControlManager>.Instance.TouchDrag(hit.transform.gameObject);
				}
			}
			else
			{
				SingletonForGameObject<ControlManager>.Instance.TouchOff();
			}
		}
	}
}
