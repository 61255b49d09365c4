/*
 * Places a pooled leaf at a random point on a flat ring around the spawn point, at its height,
 * between m_innerRadius and m_radius, then gives it a random yaw and activates it.
 */
using UnityEngine;

public class CircleSpawn : LeafSpawnPoint
{
    public float m_radius;
    public float m_innerRadius;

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
        float L_anglePos = UnityEngine.Random.Range(0.0f, Mathf.PI * 2.0f);
        float L_distPos = UnityEngine.Random.Range(m_innerRadius, m_radius);
        a_leaf.transform.position = new Vector3(L_distPos * Mathf.Cos(L_anglePos) + transform.position.x, transform.position.y, L_distPos * Mathf.Sin(L_anglePos) + transform.position.z);
        // The integer overload gives whole degrees from 0 to 359.
        a_leaf.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
        a_leaf.SetActive(true);
    }
}
