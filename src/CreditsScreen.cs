/*
 * Unlocks the cursor every frame while the credits are active, and offers a button method that
 * quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : MonoBehaviour
{
    void Update()
    {
        Cursor.lockState = CursorLockMode.None;
    }
    public void CloseGame()
    {
        Application.Quit();
    }
}
