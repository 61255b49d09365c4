/*
 * Marks a pickup drop point; PickUpSpawningSystem reads its position and m_spawnRadius.
 */
using UnityEngine;

public class PickUpSpawner : MonoBehaviour {

    [SerializeField]
    public float m_spawnRadius = 3.0f;
    [SerializeField]
    private PlayerController ownedByPlayer;

    public PickUpSpawner() {}
}
