using UnityEngine;
using System.Collections.Generic;
using System;

public class Spawningscript : MonoBehaviour
{
    //default amount of leafs to instatiate after leaf explosion etc
    public int m_numMaxLeafs;
    //Amount of starting leaves
    public int m_numStartingLeaves;
    //Possible leaf materials
    public Material[] m_leafMaterials = new Material[3];

    //our leaf prefab
    public GameObject m_leaf;
    //Pool of leafs
    private List<GameObject> m_leafPool = new List<GameObject>();
    public Vector3[] m_positions = new Vector3[4];

    //Different Spawn patterns, can have different sizes and amounts per leaf etc for each player
    public LeafSpawnPoint[] m_spawnPoints;

    // Use this for initialization
    void Start()
    {
        // The whole pool is made once; leaves are never created later, only reused when inactive.
        for (int i = 0; i < m_numMaxLeafs; i++)
        {
            m_leafPool.Add(Instantiate(m_leaf));
            m_leafPool[m_leafPool.Count - 1].SetActive(false);

            //pick a material to use
            m_leafPool[m_leafPool.Count - 1].GetComponent<MeshRenderer>().material = m_leafMaterials[UnityEngine.Random.Range(0, 3)];

            if (i < m_numStartingLeaves)
            {
                // Starting leaves are dealt round-robin, e.g. 10 leaves over 4 points gives 3, 3,
                // 2, 2.
                int spawnPointIndex = i % m_spawnPoints.Length;
                m_spawnPoints[spawnPointIndex].SpawnLeaf(m_leafPool[i]);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < m_spawnPoints.Length; i++)
        {
            m_spawnPoints[i].m_timeLeft -= Time.deltaTime;
            // When no inactive leaf is found the point is left at or below zero and retries every
            // frame.
            if (m_spawnPoints[i].m_timeLeft <= 0.0f)
            {
                for (int j = 0; j < m_leafPool.Count; j++)
                {
                    if (!m_leafPool[j].activeInHierarchy)
                    {
                        m_spawnPoints[i].SpawnLeaf(m_leafPool[j]);
                        break;
                    }
                }
            }
        }
    }

    public int GetNumLeaves()
    {
        return m_leafPool.Count;
    }

    public List<GameObject> GetLeaves()
    {
        return m_leafPool;
    }
}
