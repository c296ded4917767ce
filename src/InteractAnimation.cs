/*
 * A MonoBehaviour whose Start and Update bodies are empty, so attaching it has no effect.
 */
using UnityEngine;

public class InteractAnimation : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
