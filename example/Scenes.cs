// Plays the engine's part: the scenes, assets and inspector values that the game's scripts are
// given, built in code over the Unity stand-in, since the engine's scenes are not written here.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

public static class Scenes
{
    /// <summary>
    /// These names are both the keys given to Host.AddScene in Start and SceneController's level
    /// names. Loading a name that was never added throws ArgumentException.
    /// </summary>
    public const string c_twoPlayerLevel = "TwoPlayerLevel";
    public const string c_fourPlayerLevel = "FourPlayerLevel";

    static GameObject s_leaf;

    // A fresh engine with scene 0 loaded by one frame.
    public static void Start()
    {
        // The order matters. Reset wipes the objects, scenes, resources and random seed of any
        // earlier run, and the assets must exist before a scene refers to them. Scenes get build
        // indices in the order they are added: Join is 0, TwoPlayerLevel 1 and FourPlayerLevel 2.
        Host.Reset();
        GamePad.Reset();
        Program.s_plugged.Clear();
        Host.MakeAssets(MakeAssets);
        Host.AddScene("Join", JoinScene);
        Host.AddScene(c_twoPlayerLevel, () => Level(2));
        Host.AddScene(c_fourPlayerLevel, () => Level(4));
        // LoadScene only queues index 0. The frame below builds the Join scene and runs its first
        // messages, so frameCount is 1 when Start returns.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Host.Frame(new KeyCode[0]);
    }

    // Sets a field as the engine's loader does: public ones and private [SerializeField] ones only.
    static void Set(object a_target, string a_field, object a_value)
    {
        // Without DeclaredOnly, private fields declared on base classes are not found. A name that
        // is not found leaves L_field null, and the next line then throws NullReferenceException.
        FieldInfo L_field = a_target.GetType().GetField(a_field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        if (!L_field.IsPublic && !L_field.IsDefined(typeof(SerializeField)))
        {
            throw new System.ArgumentException(a_field + " is not serialized, so the engine's loader can't set it");
        }
        L_field.SetValue(a_target, a_value);
    }

    static GameObject Make(string a_name, Transform a_parent, float a_x = 0, float a_y = 0, float a_z = 0)
    {
        GameObject L_object = new GameObject(a_name);
        L_object.transform.parent = a_parent;
        L_object.transform.localPosition = new Vector3(a_x, a_y, a_z);
        return L_object;
    }

    static T Add<T>(string a_name, Transform a_parent) where T : Component
    {
        return Make(a_name, a_parent).AddComponent<T>();
    }

    static void MakeAssets()
    {
        s_leaf = Make("Leaf", null, 0, -50, 0);
        s_leaf.tag = "Leaves";
        s_leaf.AddComponent<Rigidbody>();
        // The Rigidbody and a solid, non-trigger sphere make the host's physics pull the leaf down
        // onto the ground. They also let triggers such as the blower's reach and the death plane
        // detect it.
        s_leaf.AddComponent<SphereCollider>().radius = 0.1f;
        s_leaf.AddComponent<MeshRenderer>();
        s_leaf.AddComponent<LeafBehaviour>();

        // The pickups differ in type, in the sign of their advantage and in their reach, angle and
        // strength changes; m_duration is 8 for all four. The cone decrease, for example, has
        // advantage -1, reach -2 and angle -20.
        Pickup("PickupConeIncrease", PickUp.PickUpType.CONE_CHANGE, 1, 3, 15, 0);
        Pickup("PickupConeDecrease", PickUp.PickUpType.CONE_CHANGE, -1, -2, -20, 0);
        Pickup("PickupBlowPowerIncrease", PickUp.PickUpType.STRENGTH_CHANGE, 1, 0, 0, 2);
        Pickup("PickupBlowPowerDecrease", PickUp.PickUpType.STRENGTH_CHANGE, -1, 0, 0, 0);
    }

    static void Pickup(string a_name, PickUp.PickUpType a_type, float a_advantage, float a_reach, float a_angle, int a_strength)
    {
        GameObject L_object = Make(a_name, null);
        // A trigger of radius 1 counts a player as inside once the player's position is within 1
        // unit of the pickup's position.
        SphereCollider L_trigger = L_object.AddComponent<SphereCollider>();
        L_trigger.isTrigger = true;
        L_trigger.radius = 1;
        PickUp L_pickUp = L_object.AddComponent<PickUp>();
        L_pickUp.m_thisPickUpType = a_type;
        L_pickUp.m_advantageValue = a_advantage;
        L_pickUp.m_duration = 8;
        L_pickUp.m_coneReachIncrease = a_reach;
        L_pickUp.m_coneAngleIncrease = a_angle;
        L_pickUp.m_StrengthIncrease = a_strength;
        // The visuals are children, so when the prefab is copied these references are repointed at
        // the copy's own children rather than the prefab's.
        Set(L_pickUp, "m_pickupVisual", Make("Visual", L_object.transform));
        Set(L_pickUp, "m_effectVisual", Make("Effect", L_object.transform));
        // Registered under Pickup/, so loading that folder returns the four sorted by path:
        // BlowPowerDecrease, BlowPowerIncrease, ConeDecrease, ConeIncrease.
        Resources.Add("Pickup/" + a_name, L_object);
    }

    // Scene 0: the game manager and a level for four players, playable from the keyboard.
    static void JoinScene()
    {
        GameObject L_manager = Make("GameManager", null);
        GameManager L_gameManager = L_manager.AddComponent<GameManager>();
        UIScript L_ui = L_manager.AddComponent<UIScript>();
        L_manager.AddComponent<GeneralGameSettings>().m_gameTime = 60;
        AudioManager L_audio = L_manager.AddComponent<AudioManager>();
        L_audio.m_soundTracks = new List<AudioManager.MusicData>();
        foreach (AudioManager.MusicType L_type in new[] { AudioManager.MusicType.MAIN_MENU, AudioManager.MusicType.GAME, AudioManager.MusicType.FINISH })
        {
            // One clip per music type, named after the type, so Show's music line reads, for
            // example, GAME when the game track was the last one started.
            L_audio.m_soundTracks.Add(new AudioManager.MusicData { m_type = L_type, m_clips = { new AudioManager.ClipData { m_clip = new AudioClip { name = L_type.ToString() } } } });
        }
        L_audio.m_soundEffects = new List<AudioManager.SoundData>();
        foreach (AudioManager.SoundType L_type in new[] { AudioManager.SoundType.UI_JOIN, AudioManager.SoundType.UI_START, AudioManager.SoundType.PICKUP_BUFF, AudioManager.SoundType.PICKUP_DEBUFF })
        {
            L_audio.m_soundEffects.Add(new AudioManager.SoundData { m_type = L_type, m_clips = { new AudioManager.ClipData { m_clip = new AudioClip { name = L_type.ToString() } } } });
        }
        L_manager.AddComponent<AudioSource>();
        L_manager.AddComponent<ControllerHandler>();
        L_manager.AddComponent<InputController>().m_JoystickSensitivity = 0.2f;
        SceneController L_scenes = L_manager.AddComponent<SceneController>();
        L_scenes.m_twoPlayerLevel = c_twoPlayerLevel;
        L_scenes.m_fourPlayerLevel = c_fourPlayerLevel;
        L_manager.AddComponent<LeafCounter>().m_scoreText = new Text[0];
        L_gameManager.m_musicSource = Add<AudioSource>("Music", L_manager.transform);

        L_ui.m_JoinUI = Make("JoinUI", L_manager.transform);
        L_ui.m_GameUI = Make("GameUI", L_manager.transform);
        L_ui.m_FinishUI = Make("FinishUI", L_manager.transform);
        L_ui.m_winTextVisual = Add<Text>("WinText", L_ui.m_FinishUI.transform);
        // Two timer texts are made; Show prints only the first.
        L_ui.m_counters = new[] { Add<Text>("Timer", L_ui.m_GameUI.transform), Add<Text>("Timer", L_ui.m_GameUI.transform) };
        // These arrays are filled by index without being created here. They must already hold at
        // least four slots when UIScript is added.
        for (int i = 0; i < 4; i++)
        {
            L_ui.m_UnjoinedPlayers[i] = Add<Image>("Unjoined P" + (i + 1), L_ui.m_JoinUI.transform);
            L_ui.m_players[i] = Add<Image>("Joined P" + (i + 1), L_ui.m_JoinUI.transform);
            L_ui.m_sliders[i] = Add<Slider>("Bar P" + (i + 1), L_ui.m_GameUI.transform);
            L_ui.m_pickupIcons[i] = Add<Image>("Pickup P" + (i + 1), L_ui.m_GameUI.transform);
            // Pickup icons and finish entries start hidden, which Show prints as -.
            L_ui.m_pickupIcons[i].gameObject.SetActive(false);
            L_ui.m_playersFinished[i] = Add<Image>("Finished P" + (i + 1), L_ui.m_FinishUI.transform);
            L_ui.m_playersFinished[i].gameObject.SetActive(false);
            Add<Text>("Leaves", L_ui.m_playersFinished[i].transform);
        }
        // Scene 0 also builds a full four-player level, so players can move, blow and pick up
        // before any level scene is loaded.
        Level(4);
    }

    // A level for two or four players, each with a garden in its own corner of the ground.
    static void Level(int a_players)
    {
        // The ground is 30 by 1 by 30 and centred at y -0.5, so host physics rests a body at -0.5
        // + 0.5 = 0 anywhere within 15 units of the origin in x and z.
        GameObject L_ground = Make("Ground", null, 0, -0.5f, 0);
        L_ground.AddComponent<BoxCollider>().size = new Vector3(30, 1, 30);
        // A trigger slab 200 by 2 by 200 spans y -11 to -9, far wider than the ground, so a leaf
        // falling past the ground's edge passes through it.
        GameObject L_deathPlane = Make("DeathPlane", null, 0, -10, 0);
        L_deathPlane.AddComponent<DeathPlane>();
        BoxCollider L_deathBox = L_deathPlane.AddComponent<BoxCollider>();
        L_deathBox.isTrigger = true;
        L_deathBox.size = new Vector3(200, 2, 200);

        LeafSpawningSystem L_leafSystem = Add<LeafSpawningSystem>("LeafSpawningSystem", null);
        Spawningscript L_spawner = Add<Spawningscript>("Spawner", null);
        L_spawner.m_leaf = s_leaf;
        L_spawner.m_leafMaterials = new[] { new Material { name = "LeafRed" }, new Material { name = "LeafOrange" }, new Material { name = "LeafYellow" } };
        L_spawner.m_numMaxLeafs = 15 * a_players;
        L_spawner.m_numStartingLeaves = 10;
        L_spawner.m_spawnPoints = new LeafSpawnPoint[a_players];
        GardenSpaces L_gardens = Add<GardenSpaces>("Gardens", null);
        L_gardens.m_radius = 5;
        L_gardens.m_centers = new Transform[a_players];
        Add<PickUpSpawningSystem>("PickUpSpawningSystem", null);
        Add<DebugCheating>("DebugCheating", null);

        for (int i = 0; i < a_players; i++)
        {
            // Even indices sit at x -7 and odd ones at x 7. With four players, P1 is at (-7, -7),
            // P2 at (7, -7), P3 at (-7, 7) and P4 at (7, 7); two players sit at (-7, 0) and (7,
            // 0).
            float L_x = i % 2 == 0 ? -7 : 7;
            float L_z = a_players == 2 ? 0 : (i < 2 ? -7 : 7);
            L_leafSystem.m_gardens[i] = new LeafSpawningSystem.Garden { m_attachedPlayer = i, m_leafDropSpeed = 1, m_leafDropAmount = 1, m_leafDropRadius = 3 };
            L_gardens.m_centers[i] = Make("Garden P" + (i + 1), null, L_x, 0, L_z).transform;
            L_spawner.m_spawnPoints[i] = SpawnPoint(i, L_x, L_z);
            // Each pickup spawner sits halfway from the centre to its garden, for example at
            // (-3.5, 0, -3.5) for P1 of four.
            PickUpSpawner L_pickUpSpawner = Make("PickUpSpawner P" + (i + 1), null, L_x / 2, 0, L_z / 2).AddComponent<PickUpSpawner>();
            Set(Add<SpawnRadiusIndicator>("SpawnRadius", L_pickUpSpawner.transform), "m_spawner", L_pickUpSpawner);
            Player(i, L_x, L_z, L_leafSystem);
        }
    }

    // CircleSpawn, QuadSpawn and QuadrantSpawn by turn.
    static LeafSpawnPoint SpawnPoint(int a_player, float a_x, float a_z)
    {
        GameObject L_object = Make("LeafSpawn P" + (a_player + 1), null, a_x, 0.5f, a_z);
        LeafSpawnPoint L_point;
        // Indices 0 and 3 get a circle, 1 a quad and 2 a quadrant, so a two-player level has one
        // circle and one quad.
        if (a_player == 1)
        {
            L_point = L_object.AddComponent<QuadSpawn>();
            ((QuadSpawn)L_point).m_quadSize = new Vector2(6, 4);
        }
        else if (a_player == 2)
        {
            QuadrantSpawn L_quadrants = L_object.AddComponent<QuadrantSpawn>();
            L_quadrants.m_radius = 4;
            L_quadrants.m_innerRadius = 1;
            L_quadrants.m_quadRant = new[] { true, false, true, true };
            L_point = L_quadrants;
        }
        else
        {
            CircleSpawn L_circle = L_object.AddComponent<CircleSpawn>();
            L_circle.m_radius = 4;
            L_circle.m_innerRadius = 1;
            L_object.transform.localScale = new Vector3(2, 2, 2);
            Set(Add<SpawnRadiusIndicator>("SpawnRadius", L_object.transform), "m_treeSpawner", L_circle);
            L_point = L_circle;
        }
        L_point.m_spawnRate = 0.5f;
        return L_point;
    }

    static void Player(int a_number, float a_x, float a_z, LeafSpawningSystem a_leafSystem)
    {
        GameObject L_object = Make("Player " + (a_number + 1), null, a_x, 0, a_z);
        L_object.tag = "Player";
        // Players get no Rigidbody, so host gravity leaves them at their height. The
        // CharacterController alone makes them count as inside triggers.
        L_object.AddComponent<CharacterController>();
        PlayerController L_player = L_object.AddComponent<PlayerController>();
        L_player.m_playerNumber = a_number;
        Set(L_player, "m_animator", L_object.AddComponent<Animator>());
        Set(L_player, "m_audioSourceFeet", L_object.AddComponent<AudioSource>());
        Set(L_player, "m_audioSourceBlower", L_object.AddComponent<AudioSource>());
        Set(L_player, "m_leafSpawningSystem", a_leafSystem);
        Set(L_player, "m_playerColorSKinned", Add<SkinnedMeshRenderer>("Body", L_object.transform));

        // The blower child sits 0.5 up and 0.5 forward in the player's local space and carries the
        // reach trigger and the BlowingBehaviour.
        GameObject L_blower = Make("Blower", L_object.transform, 0, 0.5f, 0.5f);
        SphereCollider L_reach = L_blower.AddComponent<SphereCollider>();
        L_reach.isTrigger = true;
        BlowingBehaviour L_blowing = L_blower.AddComponent<BlowingBehaviour>();
        L_blowing.m_baseMaxBlowStrength = 15;
        L_blowing.m_baseMinBlowStrength = 3;
        Set(L_player, "m_blowingBehaviour", L_blowing);
        Set(L_player, "m_playerColorMeshes", new List<MeshRenderer> { L_blower.AddComponent<MeshRenderer>(), Add<MeshRenderer>("Tank", L_object.transform) });
        DebugCone L_cone = Add<DebugCone>("DebugCone", L_blower.transform);
        Set(L_cone, "m_blowingBehaviour", L_blowing);
        Set(L_cone, "m_debugConeMat", new Material { name = "DebugCone" });
    }
}
