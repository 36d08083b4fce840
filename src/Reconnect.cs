/*
 * Waits one frame on start, then loads the container scene in single mode, returning the app to
 * its start sequence.
 */
using UnityEngine;
using System.Collections;

namespace DorteRia
{
    public class Reconnect : MonoBehaviour
    {
        IEnumerator Start()
        {
            yield return null;
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SceneLoader.CONTAINER, UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }
}
