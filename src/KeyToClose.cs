/*
 * Hides its own object when closeKey is pressed and, if unpause is set, restores normal time and
 * player control. Update runs only while the object is active, so the key is checked only while
 * the panel is shown.
 */
using UnityEngine;

public class KeyToClose : MonoBehaviour
{
    public bool unpause;
    public KeyCode closeKey = KeyCode.Tab;

        private void Update()
        {
            if(Input.GetKeyDown(closeKey))
            {
                gameObject.SetActive(false);
                if(unpause)
                {
                    // Unpauses the game
                    Time.timeScale = 1.0f;
                    PlayerControllerManager.instance.TogglePlayerScript(true);
                }
            }
        }
}
