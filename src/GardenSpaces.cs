/*
 * Each frame recounts, per garden center, how many of the spawner's leaves lie strictly within
 * m_radius of it; a leaf near two centers counts toward both.
 */
using UnityEngine;
using System.Collections.Generic;

public class GardenSpaces : MonoBehaviour
{
    public Transform[] m_centers;
    int[] m_score;
    public float m_radius;
    Spawningscript m_spawner;
    // Use this for initialization
    void Start()
    {
        m_spawner = FindObjectOfType<Spawningscript>();
        m_score = new int[m_centers.Length];
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < m_score.Length; i++)
        {
            // Zeroed first because counts are rebuilt from scratch each frame rather than
            // adjusted.
            m_score[i] = 0;
        }
        List<GameObject> leaves = m_spawner.GetLeaves();
        for (int i = 0; i < m_spawner.GetNumLeaves(); i++)
        {
            for (int j = 0; j < m_score.Length; j++)
            {
                float dist = (leaves[i].transform.position - m_centers[j].position).magnitude;
                if (dist < m_radius)
                {
                    m_score[j]++;
                }
            }
        }
    }
    public int[] GetScore()
    {
        // Returns the live array, so callers see it overwritten on the next Update.
        return m_score;
    }
}
