/*
 * At start, gathers the lights, emissive materials, animators and audio sources on this object and
 * its children. All of them are switched off when the global power cut event fires. The lists are
 * filled once, so anything added later is untouched, and a cut raised before Start finds them
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowercutAttachment : MonoBehaviour
{
    private readonly List<Light> lights = new List<Light>();
    private readonly List<Material> emissiveMaterials = new List<Material>();
    private readonly List<Animator> animators = new List<Animator>();
    private readonly List<AudioSource> sources = new List<AudioSource>();

    private void OnEnable()
    {
        PowercutHandler.CutAction += Powercut;
    }
    private void OnDisable()
    {
        PowercutHandler.CutAction -= Powercut;
    }
    void Start()
    {
        // Get all components from parent GameObject
        foreach (Light l in gameObject.GetComponents<Light>())
            lights.Add(l);

        foreach (Renderer r in gameObject.GetComponents<Renderer>())
        {
            // materials returns this renderer's own material instances, so turning emission off
            // here leaves other objects sharing the asset unchanged.
            foreach (Material mat in r.materials)
            {
                    if (mat.IsKeywordEnabled("_EMISSION"))
                        emissiveMaterials.Add(mat);
            }
        }

        // Get all components from child GameObjects
        foreach (Light l in gameObject.GetComponentsInChildren<Light>(true)) // true = include inactive children
            lights.Add(l);

        // GetComponentsInChildren also returns this object's own components, so those are listed
        // twice. Switching them off twice gives the same result.
        foreach (Renderer r in gameObject.GetComponentsInChildren<Renderer>(true)) // true = include inactive children
        {
            foreach (Material mat in r.materials)
            {
                if (mat.IsKeywordEnabled("_EMISSION"))
                    emissiveMaterials.Add(mat);
            }
        }
        foreach (Animator a in gameObject.GetComponents<Animator>())
            animators.Add(a);

        // Unlike the light and renderer searches, the animator and audio searches skip inactive
        // children.
        foreach (Animator a in gameObject.GetComponentsInChildren<Animator>())
            animators.Add(a);

        foreach (var a in gameObject.GetComponents<AudioSource>())
            sources.Add(a);

        foreach (var a in gameObject.GetComponentsInChildren<AudioSource>())
            sources.Add(a);
    }

    void Powercut()
    {
        foreach (Light l in lights)
            l.enabled = false;

        foreach (Material m in emissiveMaterials)
        {
            m.DisableKeyword("_EMISSION");
            // Besides removing the keyword, the GI flag and the black color stop the material
            // feeding emission into global illumination or into shaders that read the color.
            m.globalIlluminationFlags = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
            m.SetColor("_EmissionColor", Color.black);
        }

        foreach (Animator a in animators)
            a.enabled = false;

        foreach (AudioSource a in sources)
            a.Stop();
    }
}
