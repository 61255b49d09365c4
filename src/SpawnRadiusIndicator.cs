/*
 * Scales this object to a spawner's diameter and 0.2 tall, in edit mode as well as in play, using
 * the pickup spawner when it is set and the tree spawner otherwise.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpawnRadiusIndicator : MonoBehaviour
{
    [SerializeField]
    private PickUpSpawner m_spawner;
    [SerializeField]
    private CircleSpawn m_treeSpawner;

    // Update is called once per frame
    void Update()
    {
        if (m_spawner != null)
        {
            transform.localScale = new Vector3(m_spawner.m_spawnRadius * 2, 0.2f, m_spawner.m_spawnRadius * 2);
        }
        else
        {
            // Here each axis is divided by the tree spawner's own scale: radius 3 with x scale 2
            // gives 6 / 2 = 3.
            transform.localScale = new Vector3((m_treeSpawner.m_radius * 2) / m_treeSpawner.transform.localScale.x, 0.2f / m_treeSpawner.transform.localScale.y, (m_treeSpawner.m_radius * 2) / m_treeSpawner.transform.localScale.z);
        }

    }
}
