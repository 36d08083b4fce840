using UnityEngine;
using UnityEngine.UI;

namespace DorteRia
{
	/// <summary>
	/// The prologue scene of a player who has not set a name: asks for the name, then goes on
	/// to the lobby.
	/// </summary>
	public class Prologue : MonoBehaviour
	{
		public GameObject namePanel;	// the name question
		public InputField nameInput;
		public Button confirmBtn;

		private bool _hasConfirmed;

		public void StartScene(SceneParamData param_)
		{
			_hasConfirmed = false;
			namePanel.SetActive(false);
			confirmBtn.onClick.AddListener(OnBtnConfirm);

			SceneTransitionManager.Instance.isSceneReady = true;
		}

		public void EndScene()
		{
			confirmBtn.onClick.RemoveListener(OnBtnConfirm);
		}

		public void OnSceneReady(SceneParamData param_)
		{
			namePanel.SetActive(true);
			SingletonForGameObject<AppEventManager>.Instance.UserNameAsked();
		}

		void OnBtnConfirm()
		{
			if (_hasConfirmed) return;
			_hasConfirmed = true;

			SingletonForGameObject<SoundManager>.Instance.sfx.Play("pt_sfx_common_button");

			// An empty name keeps the default one ("Jennifer"), which the scripts replace by the
			// player's name.
			BasicUserData bsUser = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData;
			string userName = nameInput.text == null ? string.Empty : nameInput.text.Trim();
			if (userName.Length == 0)
			{
				userName = bsUser.name;
			}

			bsUser.UpdateUserName(userName);
			SingletonForGameObject<AppEventManager>.Instance.UserNameInput(userName);

			SceneParamData param = new SceneParamData();
			param.state = SceneParamData.State.VISIT;
			SceneTransitionManager.Instance.ChangeScene(SceneType.E_LOBBY, param, true);
		}
	}
}
