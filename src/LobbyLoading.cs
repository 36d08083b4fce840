/*
 * Lobby loading handler whose start and end hooks add nothing to LoadingHandler.
 */
using UnityEngine;

namespace DorteRia
{
  public class LobbyLoading : LoadingHandler
  {
    public void StartScene()
    {
	}

      
    public void EndScene()
    {

    }
  } 
}
