/*
 * At start, collects every enabled mesh renderer in the scene. Each frame it enables only those
 * within maxViewDistance of the main camera and inside its view frustum. Renderers disabled at
 * start are never touched.
 */
using System.Collections.Generic;
using UnityEngine;

public class Optimise : MonoBehaviour
{
    [Header("Settings")]
    public float maxViewDistance = 100f;

    List<MeshRenderer> renderers = new List<MeshRenderer>();
    Camera mainCam;

    void Start()
    {
        mainCam = Camera.main;

        foreach (var r in FindObjectsOfType<MeshRenderer>())
        {
            if (r.enabled)
                renderers.Add(r);
        }
    }

    void Update()
    {
        if (!mainCam)
            return;

        Plane[] frustumPlanes =
            GeometryUtility.CalculateFrustumPlanes(mainCam);

        Vector3 camPos = mainCam.transform.position;

        foreach (MeshRenderer r in renderers)
        {
            // Skips renderers destroyed since Start.
            if (r == null)
                continue;

            // Distance check
            bool inDistance =
                Vector3.Distance(camPos, r.transform.position)
                <= maxViewDistance;

            // Frustum check (uses mesh bounds)
            bool inFrustum =
                GeometryUtility.TestPlanesAABB(frustumPlanes, r.bounds);

            // Final visibility
            bool shouldRender = inDistance && inFrustum;

            // Distance is measured to the object's pivot, while the frustum test uses its bounds.
            // With a limit of 100, a large mesh whose pivot is 120 away stays hidden even if its
            // edge is near.
            if (r.enabled != shouldRender)
                r.enabled = shouldRender;
        }
    }
}
