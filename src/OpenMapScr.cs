/*
 * Loads the map scene additively on top of the open scenes, and unloads it again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenMapScr : MonoBehaviour {

    public void OpenMap()
    {
		SceneManager.LoadScene("MapScene", LoadSceneMode.Additive);
    }

    public void CloseMap()
    {
        SceneManager.UnloadScene("MapScene");
    }
}
