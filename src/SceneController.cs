/*
 * Loads the two-player or four-player scene by name after setting the InputController on the same
 * object to that player count; any other count loads nothing. Start caches the controller.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public string m_twoPlayerLevel;
    public string m_fourPlayerLevel;
    private InputController m_InputController;

    void Start()
    {
        m_InputController = GetComponent<InputController>();
    }

    public void LoadLevel(int playerNumber)
    {
        switch (playerNumber)
        {
            case 2:
                m_InputController.SetPlayerCount(2);
                SceneManager.LoadScene(m_twoPlayerLevel); break;
            case 4:
                m_InputController.SetPlayerCount(4);
                SceneManager.LoadScene(m_fourPlayerLevel); break;
        }
    }
}
