/*
 * Scrolls this renderer's main texture forever by setting its offset from elapsed time.
 */
using System.Collections;
using UnityEngine;

public class ScrollingMaterial : MonoBehaviour
{
    public float scrollSpeedX = 0.5f;
    public float scrollSpeedY = 0.5f;

    Material mat;

    void Start()
    {
        mat = GetComponent<Renderer>().material;
        StartCoroutine(Scroll());
    }

    IEnumerator Scroll()
    {
        while (true)
        {
            // The offset is absolute rather than accumulated: at 4 seconds with a speed of 0.5 it
            // is 2.
            float offsetX = Time.time * scrollSpeedX;
            float offsetY = Time.time * scrollSpeedY;

            mat.mainTextureOffset = new Vector2(offsetX, offsetY);

            yield return null;
        }
    }
}
