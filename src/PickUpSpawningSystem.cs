/*
 * Drops a random pickup prefab near a random PickUpSpawner at a fixed interval. Start gathers
 * every PickUpSpawner in the scene and builds a list of the prefabs found under the Resources
 * folder Pickup. FixedUpdate counts time, and DropPickup loads one prefab and instantiates it
 * within the chosen spawner's radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class PickUpSpawningSystem : MonoBehaviour {

    private struct PickupOption {
        public string m_pickupName;
        public string m_pickupPrefabPath;
        public float m_pickupAdvantageValue;
    }

    List<PickupOption> m_pickupOptions;

    private float m_timeSinceLastPickup;
    [SerializeField]
    private float m_timeBetweenPickups = 5;

    List<PickUpSpawner> m_spawners = new List<PickUpSpawner>();

    void Start ()
    {
        m_spawners.AddRange(FindObjectsOfType<PickUpSpawner>());
        LoadPickupOptions();
    }

    void LoadPickupOptions()
    {
        List<GameObject> loadedObjs = new List<GameObject>();
        // Each prefab found here needs a PickUp component, which is read for its advantage value.
        loadedObjs.AddRange(Resources.LoadAll<GameObject>("Pickup/"));

        m_pickupOptions = new List<PickupOption>();

        foreach (GameObject pickup in loadedObjs)
        {
            PickUp pickupComp = pickup.GetComponent<PickUp>();
            PickupOption option = new PickupOption();
            option.m_pickupName = pickup.name;
            option.m_pickupPrefabPath = "Pickup/" + pickup.name;
            option.m_pickupAdvantageValue = pickupComp.m_advantageValue;
            m_pickupOptions.Add(option);
        }
    }

    void FixedUpdate()
    {
        m_timeSinceLastPickup += Time.fixedDeltaTime;
        if(m_timeSinceLastPickup >= m_timeBetweenPickups) {
            DropPickup();
            // Subtracting instead of zeroing carries the overshoot into the next interval, so
            // drops average one per m_timeBetweenPickups.
            m_timeSinceLastPickup -= m_timeBetweenPickups;
        }
    }

    void DropPickup()
    {
        // The integer Random.Range excludes its maximum, so any spawner can be picked; with no
        // spawners the index is out of range.
        PickUpSpawner spawner_ = m_spawners[Random.Range(0, m_spawners.Count)];
        float spawnRadius = Random.value * spawner_.m_spawnRadius;
        Vector3 radiusDirection_ = new Vector3(Random.value - 0.5f, 0.0f, Random.value - 0.5f).normalized;

        Vector3 positionToSpawn_ = spawner_.transform.position + (radiusDirection_ * spawnRadius);
        Instantiate(Resources.Load<GameObject>(m_pickupOptions[Random.Range(0, m_pickupOptions.Count)].m_pickupPrefabPath), positionToSpawn_, Quaternion.identity);
    }
}
