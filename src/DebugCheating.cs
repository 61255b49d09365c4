/*
 * Collects the debug cones and spawn-radius indicators active at Start and shows or hides them all
 * together, toggled by F5.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugCheating : MonoBehaviour
{

    private static bool showDebug = false;
    private List<DebugCone> m_debugCones = new List<DebugCone>();
    private List<SpawnRadiusIndicator> m_radiusIndicators = new List<SpawnRadiusIndicator>();

    // Use this for initialization
    void Start()
    {
        // FindObjectsOfType skips inactive objects, so anything already hidden at Start is never
        // toggled.
        foreach (DebugCone cone in FindObjectsOfType<DebugCone>())
        {
            m_debugCones.Add(cone);
        }
        foreach (SpawnRadiusIndicator radius in FindObjectsOfType<SpawnRadiusIndicator>())
        {
            m_radiusIndicators.Add(radius);
        }
        // Flipping here and again inside ToggleShowDebug leaves the static flag as it was and only
        // applies it: false at first launch hides everything, while true left by an earlier
        // instance's F5 shows it.
        showDebug = !showDebug;
        ToggleShowDebug();

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F5))
        {
            ToggleShowDebug();
        }
    }

    void ToggleShowDebug()
    {
        showDebug = !showDebug;
        foreach (DebugCone debugCone in m_debugCones)
        {
            debugCone.gameObject.SetActive(showDebug);
        }
        foreach (SpawnRadiusIndicator radiusIndicator in m_radiusIndicators)
        {
            radiusIndicator.gameObject.SetActive(showDebug);
        }

    }

}
