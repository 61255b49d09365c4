/*
 * Owns the game state and the static singleton reference, switching music and refreshing the UI
 * when the state changes, and records which of four players have joined.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{

    public enum GameState
    {
        JOIN_GAME,
        PLAYING_GAME,
        FINISHED_GAME
    }
    public AudioSource m_musicSource;
    private GameState m_currentGamestate;
    public UIScript m_UImanager;
    private GeneralGameSettings m_gameSettings;
    private AudioManager m_audioManager;
    private AudioSource m_audioSource;
    public static GameManager m_main;
    [HideInInspector]
    public bool[] playersJoined = new bool[4];

    /// <summary>
    /// The first enabled instance becomes m_main; any later one destroys its whole GameObject,
    /// including the sibling components on it.
    /// </summary>
    void OnEnable()
    {
        if (m_main == null)
        {
            m_main = this;

        }
        else
        {
            Destroy(this.gameObject);
        }
    }

	// Use this for initialization
	void Start ()
	{
        m_currentGamestate = GameState.JOIN_GAME;
        m_UImanager = GetComponent<UIScript>();
        m_gameSettings = GetComponent<GeneralGameSettings>();
        m_audioManager = GetComponent<AudioManager>();
        m_audioSource = GetComponent<AudioSource>();
        //start the music
        m_audioManager.StopSource(m_musicSource);
        // Stopping first leaves the source idle, which the two-argument PlayMusic needs before it
        // will play the one-shot.
        m_audioManager.PlayMusic(AudioManager.MusicType.MAIN_MENU, m_musicSource);
    }
	public void SetGameState(GameState a_state)
    {
        m_currentGamestate = a_state;
        // Only PLAYING_GAME and FINISHED_GAME change the music; returning to JOIN_GAME keeps
        // whatever is playing, but the UI refresh runs for every state.
        if (m_currentGamestate == GameState.PLAYING_GAME)
        {
            m_audioManager.StopSource(m_musicSource);
            m_audioManager.PlayMusic(AudioManager.MusicType.GAME, m_musicSource);
        }
        else if(m_currentGamestate == GameState.FINISHED_GAME)
        {
            m_audioManager.StopSource(m_musicSource);
            m_audioManager.PlayMusic(AudioManager.MusicType.FINISH, m_musicSource);
        }
        m_UImanager.SetNewUI();
    }

    public GameState GetGameState()
    {
        return m_currentGamestate;
    }
    public void JoinGame(int a_player)
    {
        // a_player indexes a four-slot array, so numbers outside 0 to 3 throw; the join sound is
        // skipped if the UI source is still playing.
        playersJoined[a_player] = true;
        m_audioManager.PlaySound(AudioManager.SoundType.UI_JOIN, m_audioSource);
    }
    public AudioSource MainSource()
    {
       return m_audioSource;
    }
}
