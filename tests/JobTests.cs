/*
 * Drives the game through whole scenarios. Each test resets the scenes with Scenes.Start, feeds
 * input lines through Steps, and then inspects live objects found by type and the UI reached
 * through the GameManager singleton. RuleTests imports the helpers at the top statically, so their
 * lookups assume the objects the scenes create, such as PlayerControllers numbered from zero.
 * Every assertion reads engine state after a step, so the order of Steps calls and of direct field
 * writes between them decides what each check sees. Claim bundles the full pickup lifecycle for
 * reuse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using XInputDotNetPure;
using Xunit;
using State = GameManager.GameState;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/JOBS.md, through the example's scenes and input.
public class JobTests
{
    /// <summary>
    /// Both search afresh on every call, so the results track objects created or destroyed by the
    /// latest step.
    /// </summary>
    internal static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    internal static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    internal static UIScript UI => GameManager.m_main.m_UImanager;
    /// <summary>
    /// Player numbers are zero-based here, so Player(0) is the first. First throws
    /// InvalidOperationException if no live controller carries the number.
    /// </summary>
    internal static PlayerController Player(int a_number) => All<PlayerController>().First(p => p.m_playerNumber == a_number);
    /// <summary>
    /// Takes the first BlowingBehaviour under the player's hierarchy, so each player is expected to
    /// carry exactly one blower.
    /// </summary>
    internal static BlowingBehaviour Blower(int a_number) => Player(a_number).gameObject.GetComponentInChildren<BlowingBehaviour>();
    /// <summary>
    /// Reads a private instance field by name through reflection. GetField only sees non-public
    /// fields declared on the object's runtime type. A name that does not match makes it return
    /// null, so the call throws NullReferenceException.
    /// </summary>
    internal static T Field<T>(object a_object, string a_name) => (T)a_object.GetType().GetField(a_name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(a_object);

    internal static void Steps(params string[] a_lines)
    {
        foreach (string L_line in a_lines)
        {
            // One argument is one call to Program.Step, in order. A line such as "D *50" or "*90"
            // is passed whole, and any repeat count is left to Program.Step.
            Program.Step(L_line);
        }
    }

    // Four players joined by keyboard and playing in scene 0.
    internal static void Play()
    {
        Scenes.Start();
        // Space joins all four players on keyboard, then Return starts the game.
        Steps("Space", "Return");
    }

    [Fact]
    public void J1_StartUp()
    {
        Scenes.Start();
        GameManager L_manager = Assert.Single(All<GameManager>());
        Assert.Equal(State.JOIN_GAME, L_manager.GetGameState());
        Assert.True(UI.m_JoinUI.activeSelf && !UI.m_GameUI.activeSelf && !UI.m_FinishUI.activeSelf);
        Assert.Equal("MAIN_MENU", L_manager.m_musicSource.lastPlayed.name);

        // Cloning the manager tests the singleton rule. After one step the copy must be destroyed,
        // which Unity's overloaded == reports as null, while m_main still points at the original.
        GameObject L_second = Object.Instantiate(L_manager.gameObject);
        Steps("");
        Assert.True(L_second == null);
        Assert.Same(L_manager, GameManager.m_main);
    }

    [Fact]
    public void J2_KeyboardJoinAndStart()
    {
        Scenes.Start();
        // Return before anyone has joined must not start the game.
        Steps("Return");
        Assert.Equal(State.JOIN_GAME, GameManager.m_main.GetGameState());
        Steps("Space");
        Assert.All(GameManager.m_main.playersJoined, Assert.True);
        Assert.True(UI.m_players[3].gameObject.activeSelf && !UI.m_UnjoinedPlayers[3].gameObject.activeSelf);
        Assert.Equal("UI_JOIN", GameManager.m_main.MainSource().lastPlayed.name);
        Steps("Return");
        Assert.Equal(State.PLAYING_GAME, GameManager.m_main.GetGameState());
        Assert.True(UI.m_GameUI.activeSelf && !UI.m_JoinUI.activeSelf);
        Assert.Equal("GAME", GameManager.m_main.m_musicSource.lastPlayed.name);
    }

    [Fact]
    public void J3_PadJoinAndStart()
    {
        Scenes.Start();
        // Pad presses act a step late: in the same step nothing has joined yet, and the following
        // empty step shows pads 1 and 2 joined.
        Steps("pad1:A pad2:A");
        Assert.False(GameManager.m_main.playersJoined[0]);
        Steps("");
        Assert.Equal(new[] { true, true, false, false }, GameManager.m_main.playersJoined);
        Steps("pad1:Start", "");
        Assert.Equal(State.PLAYING_GAME, GameManager.m_main.GetGameState());
        // One more step is needed before the playing scene is set up, and then the garden, input
        // and controller objects are all sized for the two joined players.
        Steps("");
        Assert.Equal(2, Find<GardenSpaces>().m_centers.Length);
        // Sorting both sides by number makes the comparison independent of the order in which
        // InputController keeps its list.
        Assert.Equal(All<PlayerController>().OrderBy(p => p.m_playerNumber), Find<InputController>().players.OrderBy(p => p.m_playerNumber));
        Assert.Equal(2, Find<ControllerHandler>().playerCount);
    }

    [Fact]
    public void J4_PadPolling()
    {
        Scenes.Start();
        ControllerHandler L_pads = Find<ControllerHandler>();
        Assert.False(L_pads.IsConnected(0));
        // Axes and the connected flag read through in the same step the pad is set. B only
        // registers as pressed on the next step and clears on the one after, so Button_Press
        // reports a single-step press.
        Steps("pad1:LX=0.5 pad1:RY=-1 pad1:RT=0.7 pad1:B");
        Assert.True(L_pads.IsConnected(0));
        Assert.Equal(0.5f, L_pads.Axis_Info(0, ControllerHandler.Axis.LEFT_STICK_X));
        Assert.Equal(-1f, L_pads.Axis_Info(0, ControllerHandler.Axis.RIGHT_STICK_Y));
        Assert.Equal(0.7f, L_pads.Axis_Info(0, ControllerHandler.Axis.RIGHT_TRIGGER));
        Assert.False(L_pads.Button_Press(0, ControllerHandler.Buttons.B_BUTTON));
        Steps("");
        Assert.True(L_pads.Button_Press(0, ControllerHandler.Buttons.B_BUTTON));
        Steps("");
        Assert.False(L_pads.Button_Press(0, ControllerHandler.Buttons.B_BUTTON));

        // Rumble reaches GamePad's motor arrays only after a step. With the flag true the test
        // expects 0.6 on the left motor, and with false it expects the right motor at zero.
        L_pads.SetRumble(0, 0.6f, true);
        Steps("");
        Assert.Equal(0.6f, GamePad.LeftMotor[0]);
        L_pads.SetRumble(0, 0.6f, false);
        Steps("");
        Assert.Equal(0f, GamePad.RightMotor[0]);

        // Resetting the pad to its default state and running one frame with no keys must make
        // ControllerHandler report it disconnected.
        GamePad.SetState(PlayerIndex.One, default);
        Host.Frame(new KeyCode[0]);
        Assert.False(L_pads.IsConnected(0));
    }

    [Fact]
    public void J5_MovingAndAiming()
    {
        Play();
        Transform L_player = Player(0).transform;
        Vector3 L_start = L_player.position;
        // Fifty steps of D move player 0 two units along x. Fifty steps at stick value 0.8 are
        // then expected to give 0.8 × 2 = 1.6 along z.
        Steps("D *50");
        Assert.Equal(L_start.x + 2, L_player.position.x, 3);
        // Aiming right turns the player to face 90 degrees and sets the blower running.
        Steps("RightArrow *50");
        Assert.Equal(90, L_player.rotation.eulerAngles.y, 0);
        Assert.True(Blower(0).m_isBlowing);

        L_start = L_player.position;
        // Stick values of 0.1 fall inside a dead zone, so the position must not change and blowing
        // stops.
        Steps("pad1:LX=0.1 pad1:RY=0.1 *50");
        Assert.Equal(L_start, L_player.position);
        Assert.False(Blower(0).m_isBlowing);
        Steps("pad1:LY=0.8 *50");
        Assert.Equal(L_start.z + 1.6f, L_player.position.z, 3);
    }

    [Fact]
    public void J6_BlowerAndStepSounds()
    {
        Play();
        // Player(1)'s clips carry the P2 suffix, one higher than its zero-based number.
        AudioSource L_blower = Field<AudioSource>(Player(1), "m_audioSourceBlower");
        Assert.True(L_blower.isPlaying);
        Assert.Equal("LeafBlower_Idle_LOOP", L_blower.lastPlayed.name);
        // Each step advances the blower sound. The start clip plays when the key is first held and
        // the loop plays while it stays held. The end clip plays on release, then the idle loop
        // returns.
        Steps("UpArrow");
        Assert.Equal("LeafBlower_StartBlow_P2", L_blower.lastPlayed.name);
        Steps("UpArrow");
        Assert.Equal("LeafBlower_Blow_P2_LOOP", L_blower.lastPlayed.name);
        Steps("");
        Assert.Equal("LeafBlower_EndBlow_P2", L_blower.lastPlayed.name);
        Steps("");
        Assert.Equal("LeafBlower_Idle_LOOP", L_blower.lastPlayed.name);

        AudioSource L_feet = Field<AudioSource>(Player(0), "m_audioSourceFeet");
        // No footstep plays until the player moves.
        Assert.Null(L_feet.lastPlayed);
        Steps("W D *5");
        Assert.StartsWith("Player_Footsteps_", L_feet.lastPlayed.name);
    }

    [Fact]
    public void J7_BlowingLeaves()
    {
        Play();
        Vector3 L_blower = Blower(0).transform.position;
        List<GameObject> L_leaves = Find<Spawningscript>().GetLeaves();
        // Leaf 0 sits 2 units ahead of the blower, leaf 1 off to the side. After ten steps only
        // the first must have been pushed past 2.1 along z, while the second stays exactly in
        // place.
        L_leaves[0].transform.position = L_blower + new Vector3(0, -0.5f, 2);
        L_leaves[1].transform.position = L_blower + new Vector3(2, -0.5f, 0.5f);
        Steps("UpArrow *10");
        Assert.True(L_leaves[0].transform.position.z > L_blower.z + 2.1f);
        Assert.Equal(L_blower + new Vector3(2, -0.5f, 0.5f), L_leaves[1].transform.position);
    }

    /// <summary>
    /// Picks the spawn point closest to the leaf by horizontal distance only, ignoring height.
    /// OrderBy is stable, so a tie goes to the earlier entry in m_spawnPoints.
    /// </summary>
    internal static LeafSpawnPoint Nearest(GameObject a_leaf)
    {
        Vector3 L_position = a_leaf.transform.position;
        return Find<Spawningscript>().m_spawnPoints.OrderBy(p => new Vector3(p.transform.position.x - L_position.x, 0, p.transform.position.z - L_position.z).magnitude).First();
    }

    [Fact]
    public void J8_LeafSpawning()
    {
        Scenes.Start();
        Spawningscript L_spawner = Find<Spawningscript>();
        // All 60 leaves exist from the start, but only the active ones count as spawned.
        Assert.Equal(60, L_spawner.GetNumLeaves());
        List<GameObject> L_out = L_spawner.GetLeaves().Where(l => l.activeSelf).ToList();
        // Each active leaf is credited to its nearest spawn point, and the four points are
        // expected to hold 3, 3, 2 and 2.
        Assert.Equal(new[] { 3, 3, 2, 2 }, L_spawner.m_spawnPoints.Select(p => L_out.Count(l => Nearest(l) == p)));
        Steps("*90");
        Assert.Equal(10, All<LeafBehaviour>().Length);
        Steps("*20");
        Assert.Equal(14, All<LeafBehaviour>().Length);
    }

    [Fact]
    public void J9_GardenScoring()
    {
        Play();
        Assert.Equal(new[] { 3, 3, 2, 2 }, Find<GardenSpaces>().GetScore());
        // Moving leaf 0 into garden 3 turns the scores 3, 3, 2, 2 into 2, 3, 2, 3, so that leaf
        // started in garden 0. The sliders must mirror these scores against a maximum of 10.
        Find<Spawningscript>().GetLeaves()[0].transform.position = Find<GardenSpaces>().m_centers[3].position;
        Steps("");
        Assert.Equal(new[] { 2, 3, 2, 3 }, Find<GardenSpaces>().GetScore());
        Assert.Equal(new[] { 2f, 3, 2, 3 }, UI.m_sliders.Select(s => s.value));
        Assert.All(UI.m_sliders, s => Assert.Equal(10, s.maxValue));

        Scenes.Start();
        // The trailing empty steps let the joins, the start and the playing scene's setup each
        // take effect. Only the two joined players' sliders may then show.
        Steps("pad1:A pad2:A", "", "pad1:Start", "", "", "");
        Assert.Same(Find<GardenSpaces>(), Find<LeafCounter>().m_spaces);
        Assert.Equal(new[] { true, true, false, false }, UI.m_sliders.Select(s => s.gameObject.activeSelf));
        Assert.Equal(Find<GardenSpaces>().GetScore()[1], UI.m_sliders[1].value);
    }

    [Fact]
    public void J10_TimerAndFinish()
    {
        Scenes.Start();
        GeneralGameSettings L_settings = Find<GeneralGameSettings>();
        // Ten steps in the join state must leave the timer at its full 60.
        Steps("*10");
        Assert.Equal(60, L_settings.m_gameTime);
        Steps("Space", "Return");
        // The time is shown as minutes and whole seconds, so 65.5 becomes 1:05.
        L_settings.m_gameTime = 65.5f;
        Steps("");
        Assert.Equal("1:05", UI.m_counters[0].text);

        // 0.01 seconds runs out within one step. That must switch to the finished state, play the
        // finish music and fill in the result texts.
        L_settings.m_gameTime = 0.01f;
        Steps("");
        Assert.Equal(State.FINISHED_GAME, GameManager.m_main.GetGameState());
        Assert.Equal("FINISH", GameManager.m_main.m_musicSource.lastPlayed.name);
        Assert.Equal("Player 3 Won!", UI.m_winTextVisual.text);
        Assert.Equal(new[] { "3 Leaves", "3 Leaves", "2 Leaves", "2 Leaves" }, UI.m_playersFinished.Select(i => i.gameObject.GetComponentInChildren<UnityEngine.UI.Text>().text));
        // Once the game is finished the timer must stop, so five more steps leave the remaining
        // time unchanged.
        float L_left = L_settings.m_gameTime;
        Steps("*5");
        Assert.Equal(L_left, L_settings.m_gameTime);
    }

    [Fact]
    public void J11_BackToTheStart()
    {
        Scenes.Start();
        Steps("pad1:A pad2:A", "", "pad1:Start", "", "");
        Find<GeneralGameSettings>().m_gameTime = 0.01f;
        Steps("");
        // Only the two joined players get result panels.
        Assert.Equal(new[] { true, true, false, false }, UI.m_playersFinished.Select(i => i.gameObject.activeSelf));
        GameManager L_kept = GameManager.m_main;
        // Start in the finished state goes back to joining. The old manager must be destroyed, and
        // a single new one must be in the join state with four players again.
        Steps("pad1:Start", "", "");
        Assert.True(L_kept == null);
        Assert.Same(GameManager.m_main, Assert.Single(All<GameManager>()));
        Assert.Equal(State.JOIN_GAME, GameManager.m_main.GetGameState());
        Assert.True(UI.m_JoinUI.activeSelf);
        Assert.Equal(4, All<PlayerController>().Length);
    }

    /// <summary>
    /// Maps the names Unity gives instantiated pickup prefabs, the prefab name plus "(Clone)", to
    /// the expected UI sprite names. Claim throws KeyNotFoundException for any pickup name not
    /// listed.
    /// </summary>
    internal static readonly Dictionary<string, string> s_icons = new Dictionary<string, string>
    {
        { "PickupConeIncrease(Clone)", "UIPickUpTextureUpgrade" }, { "PickupConeDecrease(Clone)", "UIPickUpTextureDowngrade" },
        { "PickupBlowPowerIncrease(Clone)", "UIPickUpTextureFuel" }, { "PickupBlowPowerDecrease(Clone)", "UIPickUpTextureSabotage" },
    };

    // A player walks in, and a second one after it takes nothing; the pickup's effect holds for
    // its duration, then all is undone.
    internal static void Claim(PickUp a_pickUp)
    {
        BlowingBehaviour L_blower = Blower(0);
        // Teleporting player 0 onto the pickup and stepping once must make the pickup a child of
        // that player.
        Player(0).transform.position = a_pickUp.transform.position;
        Steps("");
        Assert.Same(Player(0).transform, a_pickUp.transform.parent);
        Assert.Equal(s_icons[a_pickUp.gameObject.name], UI.m_pickupIcons[0].sprite.name);
        // A positive m_advantageValue means a buff sound, and zero or below plays the debuff
        // sound.
        Assert.Equal(a_pickUp.m_advantageValue > 0 ? "PICKUP_BUFF" : "PICKUP_DEBUFF", a_pickUp.GetComponent<AudioSource>().lastPlayed.name);
        // Cone pickups add to the base reach and angle, while the other kind multiplies the base
        // maximum strength.
        if (a_pickUp.m_thisPickUpType == PickUp.PickUpType.CONE_CHANGE)
        {
            Assert.Equal(L_blower.m_baseReach + a_pickUp.m_coneReachIncrease, L_blower.m_reach);
            Assert.Equal(L_blower.m_baseBlowingAngle + a_pickUp.m_coneAngleIncrease, L_blower.m_blowingAngle);
        }
        else
        {
            Assert.Equal(L_blower.m_baseMaxBlowStrength * a_pickUp.m_StrengthIncrease, L_blower.m_maxBlowStrength);
        }
        // A second player standing on the same spot must not take a pickup that has already been
        // claimed.
        Player(1).transform.position = a_pickUp.transform.position;
        Steps("");
        Assert.Same(Player(0).transform, a_pickUp.transform.parent);
        Player(0).transform.position = new Vector3(0, 0, -14);
        // Waits about m_duration / 0.02 steps plus one, so a duration of 1 gives 51 steps. After
        // that the pickup must be destroyed, its icon hidden and all three blower values back at
        // base.
        Steps("*" + (int)(a_pickUp.m_duration / 0.02f + 1));
        Assert.True(a_pickUp == null);
        Assert.False(UI.m_pickupIcons[0].gameObject.activeSelf);
        Assert.Equal(new[] { L_blower.m_baseReach, L_blower.m_baseBlowingAngle, L_blower.m_baseMaxBlowStrength }, new[] { L_blower.m_reach, L_blower.m_blowingAngle, L_blower.m_maxBlowStrength });
    }

    [Fact]
    public void J12_PickUps()
    {
        Play();
        // No pickup exists in the first 240 steps, and exactly one must be there ten steps later.
        Steps("*240");
        Assert.Empty(All<PickUp>());
        Steps("*10");
        Claim(All<PickUp>().Single());
    }

    [Fact]
    public void J13_DeathPlane()
    {
        Scenes.Start();
        GameObject L_leaf = Find<Spawningscript>().GetLeaves()[0];
        // A leaf placed at x = 20 must be disabled with zero velocity within 80 steps. Within 30
        // more it must be active again at or above ground.
        L_leaf.transform.position = new Vector3(20, 0, 0);
        Steps("*80");
        Assert.False(L_leaf.activeSelf);
        Assert.Equal(Vector3.zero, L_leaf.GetComponent<Rigidbody>().velocity);
        Steps("*30");
        Assert.True(L_leaf.activeSelf);
        Assert.True(L_leaf.transform.position.y >= 0);
    }

    [Fact]
    public void J14_DebugView()
    {
        Scenes.Start();
        // F5 toggles the debug view. The test records the starting state and toggles back on if
        // the view began shown, so it works whichever way the scene starts.
        bool L_shown = All<DebugCone>().Length > 0;
        Steps("F5");
        Assert.Equal(!L_shown, All<DebugCone>().Length > 0);
        Assert.Equal(!L_shown, All<SpawnRadiusIndicator>().Length > 0);
        if (L_shown)
        {
            Steps("F5");
        }
        // With the view on there is one cone per player and there are six radius indicators.
        Assert.Equal(4, All<DebugCone>().Length);
        Assert.Equal(6, All<SpawnRadiusIndicator>().Length);

        Mesh L_mesh = All<DebugCone>()[0].GetComponent<MeshFilter>().mesh;
        // Vertex 1 of the first cone sits at (0, 5, 5). After reach is set to 8 and a step passes,
        // vertex 9 must lie at z = 8, so the mesh follows the blower's reach.
        Assert.Equal(new Vector3(0, 5, 5), L_mesh.vertices[1]);
        Blower(0).m_reach = 8;
        Steps("");
        Assert.Equal(8, L_mesh.vertices[9].z);
        // The indicators use exactly two distinct scales, 6 and 4.
        Assert.Equal(new[] { 6f, 4f }, All<SpawnRadiusIndicator>().Select(i => i.transform.localScale.x).Distinct().OrderDescending());
        Steps("F5");
        Assert.Empty(All<DebugCone>());
        Assert.Empty(All<SpawnRadiusIndicator>());
    }

    [Fact]
    public void J15_AudioManager()
    {
        Scenes.Start();
        AudioManager L_audio = Find<AudioManager>();
        AudioSource L_source = GameManager.m_main.MainSource();
        // Playing with loop true sets the clip, the loop flag and full volume.
        L_audio.PlaySound(AudioManager.SoundType.UI_START, L_source, true);
        Assert.True(L_source.isPlaying && L_source.loop && L_source.volume == 1);
        Assert.Equal("UI_START", L_source.clip.name);
        // PlayScound on a source that is still playing is ignored, so the last clip stays UI_START
        // until StopSource stops it and clears loop.
        L_audio.PlaySound(AudioManager.SoundType.UI_JOIN, L_source);
        Assert.Equal("UI_START", L_source.lastPlayed.name);
        L_audio.StopSource(L_source);
        Assert.False(L_source.isPlaying || L_source.loop);
        L_audio.PlaySound(AudioManager.SoundType.UI_JOIN, L_source);
        Assert.Equal("UI_JOIN", L_source.lastPlayed.name);

        AudioSource L_music = GameManager.m_main.m_musicSource;
        L_audio.PlayMusic(AudioManager.MusicType.FINISH, L_music, true);
        Assert.True(L_music.isPlaying && L_music.loop);
        Assert.Equal("FINISH", L_music.lastPlayed.name);
    }

    [Fact]
    public void J16_PlayerColour()
    {
        Scenes.Start();
        foreach (PlayerController L_player in All<PlayerController>())
        {
            // Joins the player's coloured mesh renderers and its skinned renderer into one list.
            // Every material name must be TaterLeafblower followed by the one-based player number,
            // so Player(2) gets TaterLeafblower3.
            List<Renderer> L_renderers = Field<List<MeshRenderer>>(L_player, "m_playerColorMeshes").Append<Renderer>(Field<SkinnedMeshRenderer>(L_player, "m_playerColorSKinned")).ToList();
            Assert.All(L_renderers, r => Assert.Equal("TaterLeafblower" + (L_player.m_playerNumber + 1), r.material.name));
        }
    }

    [Fact]
    public void J17_LeafDropSettings()
    {
        Scenes.Start();
        LeafSpawningSystem L_system = Find<LeafSpawningSystem>();
        // The amount is set through the player, and speed and radius through the system, all for
        // garden 2. Garden 1 must keep amount 1, so only the named garden changes.
        Player(2).SetLeafDropAmount(5, 1);
        L_system.SetDropSpeed(2, 3, 1);
        L_system.SetDropRadius(2, 7, 1);
        Assert.Equal(new[] { 3f, 5, 7 }, new[] { L_system.m_gardens[2].m_leafDropSpeed, L_system.m_gardens[2].m_leafDropAmount, L_system.m_gardens[2].m_leafDropRadius });
        Assert.Equal(1, L_system.m_gardens[1].m_leafDropAmount);
    }
}
