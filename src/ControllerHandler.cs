/*
 * Polls up to playerCount XInput gamepads, keeping for each a connected flag and the last two
 * GamePadState snapshots, and answers stick, trigger and button queries from those snapshots.
 * CheckForControllers runs in Awake and then once per Update, shifting current into previous.
 * Button_Press reports a button on the frame it goes from pressed to released. Rumble requests
 * only set per-controller fields, and FixedUpdate pushes them to the pads each physics step.
 */
using UnityEngine;
using XInputDotNetPure;

public class ControllerHandler : MonoBehaviour {

	/// <summary>
	/// Number of pads polled and vibrated, counted from index 0; it indexes controllers, so it must
	/// not exceed that array's length.
	/// </summary>
	public int playerCount = 4;
	public ControllerData[] controllers = new ControllerData[4]; 

	public enum Axis
	{
		LEFT_STICK_X = 0,
		LEFT_STICK_Y,
		RIGHT_STICK_X,
		RIGHT_STICK_Y,
		LEFT_TRIGGER,
		RIGHT_TRIGGER
	}

	public enum Buttons
	{
		A_BUTTON = 0,
		B_BUTTON,
		X_BUTTON,
		Y_BUTTON,
		BACK,
		START,
		GUIDE,
		LEFT_SHOULDER,
		RIGHT_SHOULDER,
		D_PAD_DOWN,
		D_PAD_LEFT,
		D_PAD_UP,
		D_PAD_RIGHT
	}
    /// <summary>
    /// Per-pad record; index is only assigned when a pad is first seen connected, and the two
    /// states let Button_Press compare consecutive polls.
    /// </summary>
    public struct ControllerData
	{
		public PlayerIndex index;
        public bool connected;
        public bool rumbling;
        public float rumblingStrength;
        public GamePadState previousState;
        public GamePadState currentState;
    }

	void Awake()
	{
		CheckForControllers();
	}

    void FixedUpdate()
	{
		for (int i = 0; i < playerCount; i++)
		{
			if (controllers[i].rumbling)
			{
				// Vibration is set again every physics step while rumbling is on, and cleared once
				// it is off.
				GamePad.SetVibration(controllers[i].index, controllers[i].rumblingStrength, controllers[i].rumblingStrength);
			}
			else
			{
				GamePad.SetVibration((PlayerIndex)i, 0, 0);
			}
		}
	}

	/// <summary>
	/// Connection flags flip only on a change: a pad marked disconnected is checked for connection,
	/// and a connected one for loss. The state pair is refreshed for every polled index whether or
	/// not it is connected.
	/// </summary>
	private void CheckForControllers()
    {
		for (int i = 0; i < playerCount; i++)
		{
			if (!controllers[i].connected)
			{
				if (i < playerCount)
				{
					if (GamePad.GetState((PlayerIndex)i).IsConnected)
					{
						if (controllers.Length >= i)
						{
							controllers[i].index = (PlayerIndex)i;
						}
						controllers[i].connected = true;
					}
				}
			}
			else
			{
				if (!GamePad.GetState((PlayerIndex)i).IsConnected)
				{
					controllers[i].connected = false;
				}
			}
			// Order matters: previous must take the old current before current is overwritten, or
			// both would hold the same snapshot and no release would ever be seen.
			controllers[i].previousState = controllers[i].currentState;
			controllers[i].currentState = GamePad.GetState((PlayerIndex)i);
		}
		
    }

	/// <summary>
	/// Returns the raw reading from the current snapshot with no dead zone; callers apply their own
	/// threshold. An axis not listed gives 0.
	/// </summary>
	public float Axis_Info(int playerNumber, Axis axis)
    {
		switch (axis)
		{
			case Axis.LEFT_STICK_X:
				return controllers[playerNumber].currentState.ThumbSticks.Left.X;

			case Axis.LEFT_STICK_Y:
				return controllers[playerNumber].currentState.ThumbSticks.Left.Y;

			case Axis.RIGHT_STICK_X:
				return controllers[playerNumber].currentState.ThumbSticks.Right.X;

			case Axis.RIGHT_STICK_Y:
				return controllers[playerNumber].currentState.ThumbSticks.Right.Y;

			case Axis.LEFT_TRIGGER:
				return controllers[playerNumber].currentState.Triggers.Left;

			case Axis.RIGHT_TRIGGER:
				return controllers[playerNumber].currentState.Triggers.Right;

		}
		return 0.0f;
    }
	/// <summary>
	/// Only records the request; FixedUpdate applies value to both motors each step until rumble is
	/// set false, after which it sends zero.
	/// </summary>
	public void SetRumble (int playerNumber, float value, bool rumble)
	{
		controllers[playerNumber].rumblingStrength = value;
		controllers[playerNumber].rumbling = rumble;
	}

	/// <summary>
	/// True only on the release edge: previous snapshot pressed and current released. Example: a
	/// button held for three polls then let go returns false during the hold, true on the first
	/// released poll, then false again once both snapshots read released.
	/// </summary>
	public bool Button_Press(int playerNumber, Buttons button)
    {
		switch (button)
		{
			case Buttons.A_BUTTON:
				if (controllers[playerNumber].previousState.Buttons.A == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.A == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.B_BUTTON:
				if (controllers[playerNumber].previousState.Buttons.B == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.B == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.X_BUTTON:
				if (controllers[playerNumber].previousState.Buttons.X == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.X == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.Y_BUTTON:
				if (controllers[playerNumber].previousState.Buttons.Y == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.Y == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.BACK:
				if (controllers[playerNumber].previousState.Buttons.Back == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.Back == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.LEFT_SHOULDER:
				if (controllers[playerNumber].previousState.Buttons.LeftShoulder == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.LeftShoulder == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.RIGHT_SHOULDER:
				if (controllers[playerNumber].previousState.Buttons.RightShoulder == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.RightShoulder == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.START:
				if (controllers[playerNumber].previousState.Buttons.Start == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.Start == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.GUIDE:
				if (controllers[playerNumber].previousState.Buttons.Guide == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.Buttons.Guide == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.D_PAD_DOWN:
				if (controllers[playerNumber].previousState.DPad.Down == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.DPad.Down == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.D_PAD_LEFT:
				if (controllers[playerNumber].previousState.DPad.Left == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.DPad.Left == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.D_PAD_UP:
				if (controllers[playerNumber].previousState.DPad.Up == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.DPad.Up == ButtonState.Released)
					{
						return true;
					}
				}
				break;
			case Buttons.D_PAD_RIGHT:
				if (controllers[playerNumber].previousState.DPad.Right == ButtonState.Pressed)
				{
					if (controllers[playerNumber].currentState.DPad.Right == ButtonState.Released)
					{
						return true;
					}
				}
				break;
		}
		return false;
    }

	/// <summary>
	/// Reports the flag from the last CheckForControllers poll rather than querying the pad.
	/// </summary>
	public bool IsConnected(int index)
	{
		return controllers[index].connected;
	}

    // Update is called once per frame
    void Update ()
	{
		// Polling once per frame means each release edge stays visible for one frame's worth of
		// queries.
		CheckForControllers();
	}
}
