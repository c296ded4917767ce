/*
 * Loads the scene named by sceneName when LoadScene is called, and does nothing if the name is
 * null or empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TimelineLoadScene : MonoBehaviour
{
    public string sceneName;   

    public void LoadScene()
    {
        if (!string.IsNullOrEmpty(sceneName))
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
