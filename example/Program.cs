// Plays the engine's part: runs the frames from typed lines and shows, as text, what the screen
// would show. Each line of standard input is one step; README.md gives the format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

public static class Program
{
    /// <summary>
    /// Zero-based numbers of the pads named in any step so far. Once a pad is named, it stays
    /// connected for every later step, and only Scenes.Start clears the set.
    /// </summary>
    internal static HashSet<int> s_plugged = new HashSet<int>();

    public static void Main()
    {
        Scenes.Start();
        Console.WriteLine(Show());
        string L_line;
        while ((L_line = Console.ReadLine()) != null)
        {
            Step(L_line);
            Console.WriteLine("> " + L_line);
            Console.WriteLine(Show());
        }
    }

    // Keys by KeyCode name, pad tokens such as pad1:A or pad1:LX=0.8, and *N to run N frames.
    public static void Step(string a_line)
    {
        List<KeyCode> L_keys = new List<KeyCode>();
        // These are fresh states each step. A pad's buttons, sticks and triggers fall back to
        // released and centred unless this line names them again. Only the connection carries
        // over, through s_plugged.
        GamePadState[] L_pads = new GamePadState[4];
        int L_frames = 1;
        foreach (string L_token in a_line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] L_pad = L_token.Split(':', '=');
            if (L_token.StartsWith("*") && int.TryParse(L_token.Substring(1), out L_frames))
            {
            }
            else if (Enum.TryParse(L_token, out KeyCode L_key))
            {
                L_keys.Add(L_key);
            }
            else if (L_token.StartsWith("pad") && L_pad.Length > 1 && int.TryParse(L_pad[0].Substring(3), out int L_number) && L_number >= 1 && L_number <= 4)
            {
                s_plugged.Add(L_number - 1);
                Press(ref L_pads[L_number - 1], L_pad);
            }
            else
            {
                Console.WriteLine("unknown token: " + L_token);
            }
        }
        for (int i = 0; i < 4; i++)
        {
            L_pads[i].IsConnected = s_plugged.Contains(i);
            GamePad.SetState((PlayerIndex)i, L_pads[i]);
        }
        // The same keys are held in every one of the N frames. With *3 and Space,
        // GetKeyDown(Space) is true only in the first frame, and in none of them if the previous
        // step also held Space.
        for (int i = 0; i < L_frames; i++)
        {
            Host.Frame(L_keys);
        }
    }

    static void Press(ref GamePadState a_pad, string[] a_token)
    {
        // A token without =, such as pad1:LT, sets the axis to 0. Numbers are read with the
        // invariant culture, so 0.8 parses the same under any locale, and a malformed number
        // throws.
        float L_value = a_token.Length > 2 ? float.Parse(a_token[2], CultureInfo.InvariantCulture) : 0;
        switch (a_token[1])
        {
            case "LX": a_pad.ThumbSticks.Left.X = L_value; break;
            case "LY": a_pad.ThumbSticks.Left.Y = L_value; break;
            case "RX": a_pad.ThumbSticks.Right.X = L_value; break;
            case "RY": a_pad.ThumbSticks.Right.Y = L_value; break;
            case "LT": a_pad.Triggers.Left = L_value; break;
            case "RT": a_pad.Triggers.Right = L_value; break;
            default:
                // GamePadButtons is a struct, so it is boxed first: FieldInfo.SetValue changes the
                // box, which is then unboxed back, whereas passing a_pad.Buttons directly would
                // change a temporary copy. A button name with no matching field is ignored
                // silently.
                object L_buttons = a_pad.Buttons;
                typeof(GamePadButtons).GetField(a_token[1])?.SetValue(L_buttons, ButtonState.Pressed);
                a_pad.Buttons = (GamePadButtons)L_buttons;
                break;
        }
    }

    // What the screen shows, in a few lines.
    public static string Show()
    {
        GameManager L_manager = GameManager.m_main;
        UIScript L_ui = L_manager.m_UImanager;
        // Takes the first active panel in join, game, finish order. If none is active, the header
        // prints an empty panel name.
        GameObject L_panel = new[] { L_ui.m_JoinUI, L_ui.m_GameUI, L_ui.m_FinishUI }.FirstOrDefault(p => p.activeSelf);
        List<string> L_lines = new List<string>
        {
            string.Format(CultureInfo.InvariantCulture, "frame {0}, {1:F2} s: {2}, panel {3}", Host.frameCount, Time.time, L_manager.GetGameState(), L_panel?.name)
        };
        switch (L_manager.GetGameState())
        {
            case GameManager.GameState.JOIN_GAME:
                // One mark per join slot, for example joined: P1 - P3 - when the first and third
                // are active.
                L_lines.Add("  joined: " + string.Join(" ", L_ui.m_players.Select((p, i) => p.gameObject.activeSelf ? "P" + (i + 1) : "-")));
                break;
            case GameManager.GameState.PLAYING_GAME:
                L_lines.Add("  timer " + L_ui.m_counters[0].text + ", bars " + string.Join(" ", L_ui.m_sliders.Where(s => s.gameObject.activeSelf).Select(s => s.value + "/" + s.maxValue))
                    + ", pickup icons: " + string.Join(" ", L_ui.m_pickupIcons.Select((p, i) => p.gameObject.activeSelf ? "P" + (i + 1) + " " + p.sprite?.name : "-")));
                break;
            default:
                L_lines.Add("  " + L_ui.m_winTextVisual.text + " | " + string.Join(", ", L_ui.m_playersFinished.Select((p, i) => p.gameObject.activeSelf ? "P" + (i + 1) + " " + p.gameObject.GetComponentInChildren<Text>().text : "-")));
                break;
        }
        foreach (PlayerController L_player in UnityEngine.Object.FindObjectsOfType<PlayerController>().OrderBy(p => p.m_playerNumber))
        {
            L_lines.Add(string.Format(CultureInfo.InvariantCulture, "  P{0} at {1}, facing {2:F0}{3}", L_player.m_playerNumber + 1, L_player.transform.position,
                L_player.transform.rotation.eulerAngles.y, L_player.gameObject.GetComponentInChildren<BlowingBehaviour>().m_isBlowing ? ", blowing" : ""));
        }
        // Only pickups whose transform has no parent are listed as on the ground.
        L_lines.Add("  leaves out " + UnityEngine.Object.FindObjectsOfType<LeafBehaviour>().Length + ", pickups on the ground: "
            + string.Join(", ", UnityEngine.Object.FindObjectsOfType<PickUp>().Where(p => p.transform.parent == null).Select(p => p.gameObject.name + " at " + p.transform.position)));
        // Motor readings appear only for pads whose left or right motor is above zero.
        string L_motors = string.Concat(Enumerable.Range(0, 4).Where(i => GamePad.LeftMotor[i] > 0 || GamePad.RightMotor[i] > 0)
            .Select(i => string.Format(CultureInfo.InvariantCulture, ", pad{0} motors {1:F2}/{2:F2}", i + 1, GamePad.LeftMotor[i], GamePad.RightMotor[i])));
        L_lines.Add("  music " + L_manager.m_musicSource.lastPlayed?.name + L_motors + (UnityEngine.Object.FindObjectsOfType<DebugCone>().Length > 0 ? ", debug view shown" : ""));
        return string.Join(Environment.NewLine, L_lines);
    }
}
