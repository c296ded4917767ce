/*
 * Shows a frame-rate readout in the top-left corner, toggled with F3. Start runs as a coroutine
 * that samples the rate every 0.1 s, and OnGUI draws the latest sample.
 */
using System.Collections;
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    private float fps;
    bool show;
    IEnumerator Start()
    {
        GUI.depth = 2;
        while (true)
        {
            // A frame taking 0.02 s gives 50. WaitForSeconds uses scaled time, so sampling stops
            // while timeScale is 0.
            fps = 1f / Time.unscaledDeltaTime;
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F3))
        {
            show = !show;
        }
    }

    void OnGUI()
    {
        if (show)
            GUI.Label(new Rect(5, 40, 100, 25), "FPS: " + Mathf.Round(fps));
    }
}
