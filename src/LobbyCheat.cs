/*
 * Debug panel for the lobby: StartScene wires a toggle button and two input fields, then hides the
 * button. The first field overrides the user's gid and updates the play button, and the second
 * starts a game at the typed level. Both fields fall back to the current gid when the text is not
 * an integer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DorteRia
{
  [System.Serializable]
  public class LobbyCheat
  {
    public GameObject objInput;
    public InputField inputLevel;
    public Button button;
	public GameObject objInput2;
	public InputField inputLevel2;
    
    public void StartScene()
    {
      button.onClick.AddListener(onBtnClick);
      inputLevel.onEndEdit.AddListener(onEditLevel);
	  inputLevel2.onEndEdit.AddListener(onEditStartLevel);
	  
	  
		// The click listener stays attached, but the button is not visible until something
		// activates it again.
		button.gameObject.SetActive(false);
	}

    public void EndScene()
    {

    }

    private void onBtnClick()
    {
      // Each panel is flipped on its own, so two panels that start in different states stay out of
      // step.
      objInput.SetActive(!objInput.activeSelf);
	  objInput2.SetActive(!objInput2.activeSelf);
	}

    private void onEditLevel(string content)
    {
      int level = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid;
      int parsed;
      // Example: "12" gives level 12, while "abc" or an empty string keeps the current gid.
      if(int.TryParse(content, out parsed)) level = parsed;
      SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.SetGIDForDebugger(level);

      SingletonForGameObject<LobbyUIManager>.Instance.uiPlayButton.SetValue(level);
    }

	  private void onEditStartLevel(string content)
	  {
		  int level = SingletonForGameObject<DataManager>.Instance.GetUserData().basicUserData.gid;
		  int parsed;
		  if(int.TryParse(content, out parsed)) level = parsed;
		  SingletonForGameObject<Lobby>.Instance.GameStartAtLevel(level);
	  }
  } 
}
