/*
 * Places a pooled leaf on a flat ring around the spawn point, like CircleSpawn, but can keep
 * leaves out of quadrants whose flag in m_quadRant is false. When every flag is true it spawns
 * anywhere on the ring. Otherwise SetRandomPosition keeps drawing ring points until one passes the
 * four quadrant checks, and only then is the leaf activated.
 */
using UnityEngine;

public class QuadrantSpawn : LeafSpawnPoint
{
    public float m_radius;
    public float m_innerRadius;
    /// <summary>
    /// Index 0 is +x +z, 1 is -x +z, 2 is -x -z and 3 is +x -z, in world axes relative to the spawn
    /// point, so the quadrants do not turn with the object.
    /// </summary>
    public bool[] m_quadRant = new bool[4];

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

        for (int i = 0; i < 4; i++)
        {
            if (!m_quadRant[i])
            {
                // When every quadrant is excluded nothing is placed, and the leaf stays inactive
                // in the pool.
                if (!SetRandomPosition(a_leaf))
                {
                    return;
                }
                a_leaf.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
                a_leaf.SetActive(true);
                return;
            }
        }
        SetPositionInCircle(a_leaf);
        a_leaf.transform.rotation = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0);
        a_leaf.SetActive(true);
    }

    /// <summary>
    /// Same ring draw as CircleSpawn, with no quadrant filter.
    /// </summary>
    void SetPositionInCircle(GameObject a_leaf)
    {
        float L_anglePos = UnityEngine.Random.Range(0.0f, Mathf.PI * 2.0f);
        float L_distPos = UnityEngine.Random.Range(m_innerRadius, m_radius);
        a_leaf.transform.position = new Vector3(L_distPos * Mathf.Cos(L_anglePos) + transform.position.x, transform.position.y, L_distPos * Mathf.Sin(L_anglePos) + transform.position.z);
    }

    /// <summary>
    /// Picks ring positions until one lands outside every blocked quadrant, recursing on each miss;
    /// if all four quadrants are blocked no position can pass, so it places nothing and returns
    /// false.
    /// </summary>
    bool SetRandomPosition(GameObject a_leaf)
    {
        if (System.Array.IndexOf(m_quadRant, true) < 0)
        {
            return false;
        }
        float L_anglePos = UnityEngine.Random.Range(0.0f, Mathf.PI * 2.0f);
        float L_distPos = UnityEngine.Random.Range(m_innerRadius, m_radius);
        Vector3 L_pos = new Vector3(L_distPos * Mathf.Cos(L_anglePos) + transform.position.x, transform.position.y, L_distPos * Mathf.Sin(L_anglePos) + transform.position.z);
        a_leaf.transform.position = L_pos;
        // Each failed check starts a fresh recursive draw that overwrites the leaf's position;
        // with flags false, true, true, true a point at +x +z fails the first check and redraws.
        if (!CheckFirstQuadrants(L_pos))
        {
            SetRandomPosition(a_leaf);
        }
        if (!CheckSecondQuadrants(L_pos))
        {
            SetRandomPosition(a_leaf);
        }
        if (!CheckThirdQuadrants(L_pos))
        {
            SetRandomPosition(a_leaf);
        }
        if (!CheckFourthQuadrants(L_pos))
        {
            SetRandomPosition(a_leaf);
        }
        return true;
    }

    /// <summary>
    /// Returns false only when this quadrant is excluded and the point lies strictly inside it;
    /// points on either axis pass.
    /// </summary>
    bool CheckFirstQuadrants(Vector3 a_pos)
    {
        if (m_quadRant[0] == false)
        {
            if (a_pos.z > transform.position.z)
            {
                if (a_pos.x > transform.position.x)
                {
                    return false;
                }
            }
        }
        return true;
    }

    bool CheckSecondQuadrants(Vector3 a_pos)
    {
        if (m_quadRant[1] == false)
        {
            if (a_pos.z > transform.position.z)
            {
                if (a_pos.x < transform.position.x)
                {
                    return false;
                }
            }
        }
        return true;
    }

    bool CheckThirdQuadrants(Vector3 a_pos)
    {
        if (m_quadRant[2] == false)
        {
            if (a_pos.z < transform.position.z)
            {
                if (a_pos.x < transform.position.x)
                {
                    return false;
                }
            }
        }
        return true;
    }

    bool CheckFourthQuadrants(Vector3 a_pos)
    {
        if (m_quadRant[3] == false)
        {
            if (a_pos.z < transform.position.z)
            {
                if (a_pos.x > transform.position.x)
                {
                    return false;
                }
            }
        }
        return true;
    }
}
