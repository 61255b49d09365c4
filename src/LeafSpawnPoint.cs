/*
 * Base for leaf spawn shapes: Awake turns m_spawnRate into an interval, so a rate of 2 gives 0.5
 * seconds, and SpawnLeaf restarts the m_timeLeft countdown with it.
 */
using UnityEngine;

public class LeafSpawnPoint : MonoBehaviour
{
    public float m_spawnRate;
    Spawningscript m_pooler;

    [HideInInspector]
    public float m_timeLeft;

    float m_timeToNextSpawn;

    void Awake()
    {
        m_pooler = FindObjectOfType<Spawningscript>();
        m_timeToNextSpawn = 1.0f / m_spawnRate;
    }

    void Update()
    {
    }

    public virtual void SpawnLeaf(GameObject a_leaf)
    {
        m_timeLeft = m_timeToNextSpawn;
    }
}
