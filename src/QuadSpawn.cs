/*
 * Places a pooled leaf at a uniform random point in a rectangle centred on the spawn point, at its
 * height, then gives it a random yaw and activates it. A size of (4, 2) spans 2 either side in x
 * and 1 either side in z.
 */
using UnityEngine;

public class QuadSpawn : LeafSpawnPoint
{
    public Vector2 m_quadSize;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void SpawnLeaf(GameObject a_leaf)
    {
        base.SpawnLeaf(a_leaf);

        a_leaf.transform.position = new Vector3(UnityEngine.Random.Range(-0.5f * m_quadSize.x, 0.5f * m_quadSize.x) + transform.position.x, transform.position.y , UnityEngine.Random.Range(-0.5f * m_quadSize.y, 0.5f * m_quadSize.y) + transform.position.z);
        a_leaf.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
        a_leaf.SetActive(true);
    }
}
