using UnityEngine;

namespace DorteRia
{
	/// <summary>
	/// The coin bar at the top of the lobby. The button and the counting text are a LobbyValueBtn;
	/// LobbyUIManager slides the bar in and out.
	/// </summary>
	[System.Serializable]
	public class UITopCoinBar : ISlideInAndOutable
	{
		public LobbyValueBtn coinBtn;		// coin button and its number

		private const int SLIDE_GAP = 200;

		private bool _isVisible;
		private bool _isMoving;

		public Transform targetTransform
		{
			get { return coinBtn.btn.transform; }
		}

		public SlideType slideType
		{
			get { return coinBtn.slideType; }
		}

		public Vector3 homePosition
		{
			get { return coinBtn.homePosition; }
		}

		public int gap
		{
			get { return coinBtn.gap; }
		}

		public bool isVisible
		{
			get { return _isVisible; }
			set { _isVisible = value; }
		}

		public bool isMoving
		{
			get { return _isMoving; }
			set { _isMoving = value; }
		}

		/// <summary>
		/// Reads the home position where the bar sits, then hides it until it is slid in.
		/// </summary>
		public void StartScene()
		{
			coinBtn.StartScene(true, false);
			coinBtn.SetSlideValue(SLIDE_GAP, SlideType.UP);

			_isVisible = false;
			_isMoving = false;
			coinBtn.btn.gameObject.SetActive(false);
		}

		/// <summary>
		/// With ani the number counts from the shown value to the new one.
		/// </summary>
		public void SetValue(int coin_, bool ani_ = false)
		{
			coinBtn.SetValue(coin_, ani_);
		}

		public void Show()
		{
			coinBtn.Show(true);
		}

		public void OnSlideStart()
		{
		}

		public void OnSlideComplete()
		{
			isMoving = false;

			// A bar that slid out is switched off until the next slide.
			if (!isVisible)
			{
				coinBtn.btn.gameObject.SetActive(false);
			}
		}
	}
}
