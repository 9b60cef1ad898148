/*
 * Keeps one shared input poller that remembers the previous and current keyboard and first gamepad
 * states, so a new press can be told apart from a held button. HandleInput must be called once per
 * frame; each call flips the static slomo flag when B is newly pressed on either device.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace ZALRATIA
{
    class InputManager
    {
        private currentPressed current;
        private KeyboardState lastKeyboardState = new KeyboardState();
        private GamePadState lastGamePadState = new GamePadState();

        private KeyboardState currentKeyboardState = new KeyboardState();
        private GamePadState currentGamePadState = new GamePadState();
        private static InputManager _instance;
        private InputManager()
        {

        }
        public static InputManager Instance()
        {

            if (_instance == null)
            {
                _instance = new InputManager();

            }
            return _instance;
        }

        public static bool slomo = false;
        public void HandleInput(Game game)
        {
            // The previous frame's states are saved before polling so the edge test below can
            // compare them.
            lastKeyboardState = currentKeyboardState;
            lastGamePadState = currentGamePadState;

            currentKeyboardState = Keyboard.GetState();
            currentGamePadState = GamePad.GetState(PlayerIndex.One);

            // && binds tighter than ||, so either a fresh pad press or a fresh key press toggles
            // once; holding B does nothing more.
            if (currentGamePadState.Buttons.B == ButtonState.Pressed
                && lastGamePadState.Buttons.B != ButtonState.Pressed
                || (currentKeyboardState.IsKeyDown(Keys.B) && (lastKeyboardState.IsKeyUp(Keys.B))))
            {
                slomo = !slomo;
            }
        }
    }
}
