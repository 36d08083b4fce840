using System.Collections;

namespace DorteRia
{
	/// <summary>
	/// Slide shown while a level starts. It hides itself shortly before IngameManager lets play
	/// begin (3.2 s after Show).
	/// </summary>
	public class PopupGameStartSlide : AbstractPopup
	{
		private const float SHOW_SECONDS = 3f;

		public override void Show()
		{
			base.Show();

			StartCoroutine(DelayHideCoroutine());
		}

		IEnumerator DelayHideCoroutine()
		{
			yield return YieldInstructionCache.WaitForSeconds(SHOW_SECONDS);

			Hide();
		}
	}
}
