/*
 * Drives the in-game HUD from the state of the GameManager on the same object. Each frame,
 * LateUpdate polls that state and refreshes one of three screens: the join icons, the timer and
 * score bars, or the finish icons. SetNewUI switches which screen root is active. When the game is
 * finished, it picks a winner and fills in each player's leaf count. Scores come from
 * LeafCounter's m_spaces and the timer from GeneralGameSettings, so Awake must resolve these
 * sibling components before Start calls SetNewUI.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// In game UI
/// </summary>
public class UIScript : MonoBehaviour
{
	private GeneralGameSettings m_settings;

	// gameObjects for state transitions
	public GameObject m_JoinUI;
	public GameObject m_GameUI;
	public GameObject m_FinishUI;
    public Text m_winTextVisual;
    private GameManager m_GameManager;
	private LeafCounter m_leafCounter;
	private string m_winText;

    // join UI icons
    public Image[] m_UnjoinedPlayers = new Image[4];
	public Image[] m_players = new Image[4];

	// game UI scoring bars
	public Slider[] m_sliders = new Slider[4];
	public Text[] m_counters = new Text[2];
	public Image[] m_pickupIcons = new Image[4];

	// finish UI icons
	public Image[] m_playersFinished = new Image[4];

    void Start()
    {
	    SetNewUI();
    }

    /// <summary>
    /// Shows one score slider per garden center in the newly loaded level, up to four, and hides
    /// the rest. If the level has no GardenSpaces, the sliders keep their previous visibility.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
	    GardenSpaces spaces = FindObjectOfType<GardenSpaces>();
	    if (spaces != null)
	    {
		    for (int i = 0; i < 4; ++i)
		    {
			    if (i < spaces.m_centers.Length)
			    {
				    m_sliders[i].gameObject.SetActive(true);
			    }
			    else
			    {
				    m_sliders[i].gameObject.SetActive(false);
			    }
		    }
	    }
    }

    void Awake()
	{
		// get the game manager
		if (GetComponent<GameManager>())
		{
			m_GameManager = GetComponent<GameManager>();
		}
		else
		{
			Debug.Log("Please add a game manager script to the game manager object");
		}
		// get the general game settings
		if (GetComponent<GeneralGameSettings>())
		{
			m_settings = GetComponent<GeneralGameSettings>();
		}
		else
		{
			Debug.Log("Please add a general game settings script to the game manager object");
		}

		m_leafCounter = GetComponent<LeafCounter>();
    }

	/// <summary>
	/// Running in LateUpdate lets the UI show timer and score changes made in other scripts' Update
	/// calls during the same frame.
	/// </summary>
	void LateUpdate()
    {
	    if (m_GameManager.GetGameState() == GameManager.GameState.PLAYING_GAME)
	    {
		    UpdateGameUI();
	    } 
		else if (m_GameManager.GetGameState() == GameManager.GameState.JOIN_GAME)
	    {
		    UpdateJoinUI();
	    }
	    else if (m_GameManager.GetGameState() == GameManager.GameState.FINISHED_GAME)
	    {
		    UpdateFinishUI();
	    }
    }

    /// <summary>
    /// Sets up the correct UI screen for the state
    /// </summary>
	public void SetNewUI()
	{
		switch (m_GameManager.GetGameState())
		{
			case GameManager.GameState.JOIN_GAME:
				m_JoinUI.SetActive(true);
				m_GameUI.SetActive(false);
				m_FinishUI.SetActive(false);
				break;
			case GameManager.GameState.PLAYING_GAME:
				m_JoinUI.SetActive(false);
				m_GameUI.SetActive(true);
				m_FinishUI.SetActive(false);
				break;
			case GameManager.GameState.FINISHED_GAME:
				m_JoinUI.SetActive(false);
				m_GameUI.SetActive(false);
				// The winner is calculated before the finish screen is activated, so its texts and
				// icons are already filled in when it appears.
				CalculateWinner();
				m_FinishUI.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Set the sprite next to the character to show what type of power up they have
	/// </summary>
	/// <param name="a_playerNumber"></param>
	/// <param name="a_pickupName"></param>
	/// <param name="a_turnOn"></param>
	public void UpdatePickupIcon(int a_playerNumber, string a_pickupName, bool a_turnOn)
	{
		if (!a_turnOn)
        {
			m_pickupIcons[a_playerNumber].gameObject.SetActive(false);
        } 
		else
        {
            // If a_pickupName matches none of the cases below, the icon is still shown, but with
            // this blank sprite.
            Sprite tempSprite = new Sprite();
            switch (a_pickupName)
			{
				// The names end in "(Clone)" because Unity appends that to instantiated objects,
				// so callers pass the spawned object's name.
				case "PickupBlowPowerDecrease(Clone)":
					tempSprite = Resources.Load<Sprite>("UI/UIPickUpTextureSabotage");
					break;
				case "PickupBlowPowerIncrease(Clone)":
					tempSprite = Resources.Load<Sprite>("UI/UIPickUpTextureFuel");
					break;
				case "PickupConeDecrease(Clone)":
					tempSprite = Resources.Load<Sprite>("UI/UIPickUpTextureDowngrade");
					break;
				case "PickupConeIncrease(Clone)":
					tempSprite = Resources.Load<Sprite>("UI/UIPickUpTextureUpgrade");
					break;
			}
            m_pickupIcons[a_playerNumber].gameObject.SetActive(true);
            m_pickupIcons[a_playerNumber].sprite = tempSprite;
        }

	}

    /// <summary>
    /// turn UI on or off depending on if player has joined
    /// </summary>
    private void UpdateJoinUI()
    {
	    for (int i = 0; i < m_players.Length; i++)
	    {
		    if (m_GameManager.playersJoined[i])
		    {
			    m_UnjoinedPlayers[i].gameObject.SetActive(false);
			    m_players[i].gameObject.SetActive(true);
		    }
		    else
		    {
			    m_UnjoinedPlayers[i].gameObject.SetActive(true);
			    m_players[i].gameObject.SetActive(false);
		    }
	    }
    }

    /// <summary>
    /// Keep track of the game timer and the score bars for each player
    /// </summary>
    private void UpdateGameUI()
    {
	    // Pads seconds to two digits: a time of 125.4 gives 125.4 % 60 = 5.4, which is below 10,
	    // so the counter reads "2:05"; a time of 75 reads "1:15".
	    if (m_settings.m_gameTime % 60 < 10)
	    {
		    foreach (Text counter in m_counters)
		    {
			    counter.text = (int) m_settings.m_gameTime / 60 + ":0" + (int) m_settings.m_gameTime % 60;
		    }
	    }
		else
	    {
		    foreach (Text counter in m_counters)
		    {
			    counter.text = (int) m_settings.m_gameTime / 60 + ":" + (int) m_settings.m_gameTime % 60;
		    }
	    }

	    // Without garden spaces, only the timer updates and the bars keep their last values.
	    if (m_leafCounter.m_spaces == null)
	    {
		    return;
	    }
	    int[] score = m_leafCounter.m_spaces.GetScore();
	    // maxScore is the total across all players, so each bar shows that player's share: scores
	    // 30 and 10 give both bars a maximum of 40, with values 30 and 10.
	    int maxScore = 0;
	    
	    foreach (int s in score)
	    {
		    maxScore += s;
	    }
	    for (int i = 0; i < score.Length; i++)
	    {
		    m_sliders[i].maxValue = maxScore;
		    m_sliders[i].value = score[i];
	    }
    }
    
    /// <summary>
    /// remove didn't finish icons from players
    /// </summary>
    private void UpdateFinishUI()
    {
	    if (m_leafCounter.m_spaces != null)
	    {
		    int[] score = m_leafCounter.m_spaces.GetScore();
		    for (int i = 0; i < m_players.Length; i++)
		    {
			    // Hides finish icons for slots beyond the number of scored spaces; with two
			    // spaces, slots 2 and 3 are hidden on every frame.
			    if (i >= score.Length)
			    {
				    m_playersFinished[i].gameObject.SetActive(false);
			    }
		    }
	    }
    }

    /// <summary>
    /// Calculate which player cleaned all their leaves first
    /// </summary>
    private void CalculateWinner()
    {
	    // The lowest score wins. The comparison is strict, so a tie keeps the earlier player:
	    // scores 12, 5, 5 give winner 1, shown as "Player 2 Won!".
	    int winScore = 100000;
	    int winner = 10;
	    if (m_leafCounter.m_spaces != null)
	    {
		    int[] score = m_leafCounter.m_spaces.GetScore();
		    for (int i = 0; i < score.Length; i++)
		    {
			    if (score[i] < winScore)
			    {
				    winScore = score[i];
				    winner = i;
			    }
		    }
			
		    m_winText = "Player " + (winner + 1) + " Won!";
		    m_winTextVisual.text = m_winText;

		    // Only joined players get a finish icon, labelled with the score at the same index as
		    // their join slot.
		    for (int i = 0; i < m_GameManager.playersJoined.Length; i++)
		    {
			    if (m_GameManager.playersJoined[i])
			    {
				    m_playersFinished[i].gameObject.SetActive(true);
				    m_playersFinished[i].gameObject.GetComponentInChildren<Text>().text = score[i] + " Leaves";
			    }
		    }
	    }
    }
}
