// Replacement for the GameStateManagement library's input helpers: the keys and pads
// of four players, and input actions.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameStateManagement
{
    /// <summary>
    /// The keyboard and gamepad of four players, this frame and the last.
    /// </summary>
    public class InputState
    {
        public const int MaxInputs = 4;

        public readonly KeyboardState[] CurrentKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] CurrentGamePadStates = new GamePadState[MaxInputs];
        public readonly KeyboardState[] LastKeyboardStates = new KeyboardState[MaxInputs];
        public readonly GamePadState[] LastGamePadStates = new GamePadState[MaxInputs];
        public readonly bool[] GamePadWasConnected = new bool[MaxInputs];

        public void Update()
        {
            for (int i = 0; i < MaxInputs; i++)
            {
                LastKeyboardStates[i] = CurrentKeyboardStates[i];
                LastGamePadStates[i] = CurrentGamePadStates[i];

                CurrentKeyboardStates[i] = Keyboard.GetState();
                CurrentGamePadStates[i] = GamePad.GetState((PlayerIndex)i);

                if (CurrentGamePadStates[i].IsConnected)
                {
                    GamePadWasConnected[i] = true;
                }
            }
        }
    }

    /// <summary>
    /// A set of buttons and keys; with newPressOnly, only a press that started this frame counts.
    /// </summary>
    public class InputAction
    {
        readonly Buttons[] buttons;
        readonly Keys[] keys;
        readonly bool newPressOnly;

        public InputAction(Buttons[] buttons, Keys[] keys, bool newPressOnly)
        {
            this.buttons = buttons;
            this.keys = keys;
            this.newPressOnly = newPressOnly;
        }

        /// <summary>
        /// Checks the controlling player, or every player when it is null, and says which one.
        /// </summary>
        public bool Evaluate(InputState state, PlayerIndex? controllingPlayer, out PlayerIndex player)
        {
            if (controllingPlayer.HasValue)
            {
                player = controllingPlayer.Value;
                return IsPressed(state, (int)player);
            }
            for (int i = 0; i < InputState.MaxInputs; i++)
            {
                if (IsPressed(state, i))
                {
                    player = (PlayerIndex)i;
                    return true;
                }
            }
            player = PlayerIndex.One;
            return false;
        }

        bool IsPressed(InputState state, int i)
        {
            foreach (Buttons button in buttons)
            {
                if (state.CurrentGamePadStates[i].IsButtonDown(button) &&
                    !(newPressOnly && state.LastGamePadStates[i].IsButtonDown(button)))
                    return true;
            }
            foreach (Keys key in keys)
            {
                if (state.CurrentKeyboardStates[i].IsKeyDown(key) &&
                    !(newPressOnly && state.LastKeyboardStates[i].IsKeyDown(key)))
                    return true;
            }
            return false;
        }
    }
}
