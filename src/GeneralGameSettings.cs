/*
 * Counts m_gameTime down only during PLAYING_GAME and ends the match once it drops below zero;
 * that state change stops further counting.
 */
using UnityEngine;

public class GeneralGameSettings : MonoBehaviour
{
    public float m_gameTime;
  
    private GameManager m_gameManager;

    // Use this for initialization
    void Start()
    {
        m_gameManager = GetComponent<GameManager>();

    }

    void OnLevelWasLoaded(int level)
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_gameManager.GetGameState() != GameManager.GameState.PLAYING_GAME)
        {
            return;
        }
        // m_gameTime itself is decremented, so its inspector value is used up as play goes on.
        m_gameTime -= Time.deltaTime;

        if (m_gameTime < 0)
        {
            m_gameManager.SetGameState(GameManager.GameState.FINISHED_GAME);
        }
    }
}
