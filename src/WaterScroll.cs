/*
 * Scrolls a renderer's main texture every frame by adding a per-second offset scaled by frame
 * time, so the surface appears to flow.
 */
using UnityEngine;

public class WaterScroll : MonoBehaviour
{

    [SerializeField]
    private Vector2 scrollVector = new Vector2(0.05f, 0.05f);
    private Vector2 offset = new Vector2(0f, 0f);
    private Renderer rend;
    void Start()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        offset += scrollVector * Time.deltaTime;
        rend.material.SetTextureOffset("_MainTex", offset);
    }
}
