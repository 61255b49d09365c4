// Stand-in for XInputDotNetPure: this machine has no game pads, so the host sets what each pad reads
// and reads back what its motors were told. Written from what the game's scripts call.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    // Released first, so a state never set reads every button released.
    public enum ButtonState { Released, Pressed }

    public struct GamePadButtons
    {
        public ButtonState A, B, X, Y, Back, Start, Guide, LeftShoulder, RightShoulder;
    }

    public struct GamePadDPad
    {
        public ButtonState Up, Down, Left, Right;
    }

    public struct GamePadTriggers
    {
        public float Left, Right;
    }

    public struct GamePadThumbSticks
    {
        public struct StickValue
        {
            public float X, Y;
        }
        public StickValue Left, Right;
    }

    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadDPad DPad;
        public GamePadTriggers Triggers;
        public GamePadThumbSticks ThumbSticks;
    }

    public static class GamePad
    {
        static GamePadState[] s_states = new GamePadState[4];
        // Host side: the strength each pad's motors were last given.
        public static float[] LeftMotor = new float[4];
        public static float[] RightMotor = new float[4];

        public static GamePadState GetState(PlayerIndex a_index)
        {
            return s_states[(int)a_index];
        }

        public static void SetVibration(PlayerIndex a_index, float a_left, float a_right)
        {
            LeftMotor[(int)a_index] = a_left;
            RightMotor[(int)a_index] = a_right;
        }

        // Host side: what the pad reads from now on; a pad never set reads unplugged.
        public static void SetState(PlayerIndex a_index, GamePadState a_state)
        {
            s_states[(int)a_index] = a_state;
        }

        public static void Reset()
        {
            s_states = new GamePadState[4];
            LeftMotor = new float[4];
            RightMotor = new float[4];
        }
    }
}
