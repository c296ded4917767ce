/*
 * Quits the application when Escape is pressed.
 */
using UnityEngine;

public class EscToClose : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
