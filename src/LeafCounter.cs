/*
 * Caches the GameManager on the same object and the scene's GardenSpaces in Awake, then looks up
 * GardenSpaces again after each level load so it follows the new scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeafCounter : MonoBehaviour
{
    public Text[] m_scoreText;
    //Leaf statii
    [HideInInspector]
    public GardenSpaces m_spaces;

    GameManager m_manager;

    // Use this for initialization
    void Awake()
    {
        m_manager = GetComponent<GameManager>();

        m_spaces = FindObjectOfType<GardenSpaces>();
    }

    void OnLevelWasLoaded(int level)
    {
        //Leaf statii
        m_spaces = FindObjectOfType<GardenSpaces>();
    }
}
