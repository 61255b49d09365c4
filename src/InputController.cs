/*
 * Reads each player's pad through ControllerHandler, or the keyboard when that player's pad is not
 * connected, and turns it into actions chosen by the current game state. The object survives scene
 * loads and rebuilds its player list on every sceneLoaded event, so players are the tagged ones in
 * the newest scene. Update dispatches once per frame to the join, play or finish handler, and all
 * of them do nothing while m_inputEnabled is false. The join phase records joins and loads a
 * level, play feeds Move, and finish returns to scene 0.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using XInputDotNetPure;
public class InputController : MonoBehaviour {

    private ControllerHandler m_controllerHandler;

    public List<PlayerController> players = new List<PlayerController>();
    /// <summary>
    /// Dead-zone threshold: a stick reading must pass it in either direction to count, and the
    /// reading passed on is the raw value, not rescaled.
    /// </summary>
    [Range(0,1)]
    public float m_JoystickSensitivity;

    private GameManager m_GameManager;
    private SceneController m_sceneController;
    private AudioManager m_audioManager;
    private int sceneCounter;
    /// <summary>
    /// Public switch gating all three handlers; Update still runs the state dispatch while it is
    /// false.
    /// </summary>
    public bool m_inputEnabled = true;

    // Use this for initialization
    void Start () {
        // Kept alive across loads, so player input keeps flowing when a new level loads.
        DontDestroyOnLoad(transform.gameObject);
        m_sceneController = GetComponent<SceneController>();
        m_controllerHandler = GetComponent<ControllerHandler>();
        m_audioManager = GetComponent<AudioManager>();
        // Update reads the game state every frame through m_GameManager, so the sibling
        // GameManager has to be present.
        if(GetComponent<GameManager>())
        {
            m_GameManager = GetComponent<GameManager>();
        }
        else
        {
            Debug.Log("Please add a game manager script to the Game Manager Object");
        }

    }

	void FindPlayers()
	{
		// Cleared first so the list holds only players from the scene just loaded.
		players.Clear();
        foreach (GameObject player in GameObject.FindGameObjectsWithTag("Player"))
		{
            players.Add(player.GetComponent<PlayerController>());
        }
	}

    public void SetPlayerCount(int a_playerCount)
    {
        // Changes how many pad indices ControllerHandler polls and vibrates.
        m_controllerHandler.playerCount = a_playerCount;
    }


    void OnEnable()
    {
        //Start listening for scene changes as soon as this script is enabled.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable()
    {
        //Stop listening for scene changes as soon as this script is disabled.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {  
		FindPlayers();     
    }
    // Update is called once per frame
    void Update ()
    {
        // Exactly one handler runs per frame, chosen by the state GameManager holds at that
        // moment.
        switch (m_GameManager.GetGameState())
        {
            case (GameManager.GameState.JOIN_GAME):
                ExecuteJoinInput();
                break;

            case (GameManager.GameState.PLAYING_GAME):
                ExecuteGameInput();

                break;

            case (GameManager.GameState.FINISHED_GAME):
                ExecuteFinishInput();

                break;
        }   
        
	}

    void ExecuteJoinInput()
    {
        if (m_inputEnabled)
        {
            // Each player is checked against its own pad number, and a player whose pad is missing
            // uses the keyboard branch instead.
            foreach (PlayerController player in players)
            {
                bool connected = m_controllerHandler.IsConnected(player.m_playerNumber);
                if (connected)
                {
                    // Button_Press fires on release, so a join registers when A is let go; joining
                    // again just sets the same slot, though the join sound can play each time.
                    if (m_controllerHandler.Button_Press(player.m_playerNumber, ControllerHandler.Buttons.A_BUTTON))
                    {
                        m_GameManager.JoinGame(player.m_playerNumber);
                    }
                    if (m_controllerHandler.Button_Press(player.m_playerNumber, ControllerHandler.Buttons.START) && m_GameManager.playersJoined[0])
                    {
                        // Only exactly 2 or 4 joined players start a match, on level 2 or 4
                        // respectively. Example: with slots 0, 1 and 2 joined, counter is 3, so
                        // the start sound plays but nothing loads.
                        int counter = 0;
                        for (int i = 0; i < m_GameManager.playersJoined.Length; i++)
                        {
                            if (m_GameManager.playersJoined[i] == true)
                            {
                                counter++;
                            }
                        }
                        // The start sound plays for any joined count, before the count decides
                        // whether a level loads.
                        m_audioManager.PlaySound(AudioManager.SoundType.UI_START, m_GameManager.MainSource());
                        if (counter == 2)
                        {
                            m_sceneController.LoadLevel(2);
                            m_GameManager.SetGameState(GameManager.GameState.PLAYING_GAME);
                        }
                        else if (counter == 4)
                        {
                            m_sceneController.LoadLevel(4);
                            m_GameManager.SetGameState(GameManager.GameState.PLAYING_GAME);
                        }
                    }
                }
                else
                {
                    // Because the loop runs per player, one Space press joins every player whose
                    // pad is not connected, all in the same frame.
                    if (Input.GetKeyDown(KeyCode.Space))
                    {
                        m_GameManager.JoinGame(player.m_playerNumber);
                    }
                    // Return starts play without loading a level and without the player-count
                    // check.
                    if (Input.GetKeyDown(KeyCode.Return) && m_GameManager.playersJoined[0])
                    {
                        m_GameManager.SetGameState(GameManager.GameState.PLAYING_GAME);
                    }
                }


            }
        }
    }
    void ExecuteGameInput()
    {
        if (m_inputEnabled)
        {
            foreach (PlayerController player in players)
            {
                // Axis values are reset per player so one player's input never leaks into the next
                // Move call.
                bool connected = m_controllerHandler.IsConnected(player.m_playerNumber);
                float movementHor = 0.0f;
                float movementVert = 0.0f;
                float blowingHor = 0.0f;
                float blowingVert = 0.0f;
                if (connected)
                {
                    // With a pad, each axis is kept only past the dead zone: at sensitivity 0.2 a
                    // stick at 0.15 gives 0 and one at -0.5 gives -0.5.
                    if (m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.LEFT_STICK_X) > m_JoystickSensitivity || Input.GetKey(KeyCode.D))
                    {
                        movementHor += m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.LEFT_STICK_X);
                    }
                    else if (m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.LEFT_STICK_X) < -m_JoystickSensitivity || Input.GetKey(KeyCode.A))
                    {
                        movementHor += m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.LEFT_STICK_X);

                    }
                    if (m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.LEFT_STICK_Y) > m_JoystickSensitivity || Input.GetKey(KeyCode.W))
                    {
                        movementVert += m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.LEFT_STICK_Y);
                    }
                    else if (m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.LEFT_STICK_Y) < -m_JoystickSensitivity || Input.GetKey(KeyCode.S))
                    {
                        movementVert += m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.LEFT_STICK_Y);

                    }
                    if (m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.RIGHT_STICK_X) > m_JoystickSensitivity || Input.GetKey(KeyCode.RightArrow))
                    {
                        blowingHor += m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.RIGHT_STICK_X);
                    }
                    else if (m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.RIGHT_STICK_X) < -m_JoystickSensitivity || Input.GetKey(KeyCode.LeftArrow))
                    {
                        blowingHor += m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.RIGHT_STICK_X);
                    }
                    if (m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.RIGHT_STICK_Y) > m_JoystickSensitivity || Input.GetKey(KeyCode.UpArrow))
                    {
                        blowingVert += m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.RIGHT_STICK_Y);
                    }
                    else if (m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.RIGHT_STICK_Y) < -m_JoystickSensitivity || Input.GetKey(KeyCode.DownArrow))
                    {
                        blowingVert += m_controllerHandler.Axis_Info(player.m_playerNumber, ControllerHandler.Axis.RIGHT_STICK_Y);
                    }
                    // Move is called every frame, with zeros when nothing is held, so it also
                    // receives the idle frames.
                    player.Move(movementHor, movementVert, blowingHor, blowingVert);
                }
                else
                {
                    // Keyboard fallback yields -1, 0 or 1 per axis; when both keys of a pair are
                    // held, the one checked first (D, W, right, up) wins.
                    if (Input.GetKey(KeyCode.D))
                    {
                        movementHor++;
                    }
                    else if (Input.GetKey(KeyCode.A))
                    {
                        movementHor--;
                    }
                    if (Input.GetKey(KeyCode.W))
                    {
                        movementVert++;
                    }
                    else if (Input.GetKey(KeyCode.S))
                    {
                        movementVert--;
                    }
                    if (Input.GetKey(KeyCode.RightArrow))
                    {
                        blowingHor++;
                    }
                    else if (Input.GetKey(KeyCode.LeftArrow))
                    {
                        blowingHor--;
                    }
                    if (Input.GetKey(KeyCode.UpArrow))
                    {
                        blowingVert++;
                    }
                    else if (Input.GetKey(KeyCode.DownArrow))
                    {
                        blowingVert--;
                    }
                    player.Move(movementHor, movementVert, blowingHor, blowingVert);


                }
            }
        }
    }

    /// <summary>
    /// Only the Start release of a connected pad leaves the finish screen.
    /// </summary>
    void ExecuteFinishInput()
    {
        if (m_inputEnabled)
        {
            foreach (PlayerController player in players)
            {
                bool connected = m_controllerHandler.IsConnected(player.m_playerNumber);
                if (connected)
                {
                    if (m_controllerHandler.Button_Press(player.m_playerNumber, ControllerHandler.Buttons.START))
                    {
                        // Destroying this DontDestroyOnLoad object before loading scene 0 keeps it
                        // from carrying over into that scene.
                        Destroy(gameObject);
                        SceneManager.LoadScene(0);
                    }
                }
            }
        }
    }
}
