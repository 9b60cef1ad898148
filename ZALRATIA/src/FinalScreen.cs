/*
 * Shows one full-screen image under a blank-titled menu. When X is held on the controlling
 * player's gamepad or keyboard, it returns to the main menu behind its start-menu background. The
 * image is loaded into a ContentManager created on Activate and released in Unload.
 */
using GameStateManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace ZALRATIA
{
    class FinalScreen : MenuScreen
    {
        Texture2D tex;
        ContentManager content;
        double timePassed;  
        public FinalScreen() : base(" ")
        {
        }
        public override void Activate(bool instancePreserved)
        {
            content = new ContentManager(ScreenManager.Game.Services, "Content");
            tex = content.Load<Texture2D>("UI/finalxbox");
        }

        public override void Unload()
        {
            content.Unload();
        }
        public override void Draw(GameTime gameTime)
        {

            ScreenManager.SpriteBatch.Begin();
            ScreenManager.SpriteBatch.Draw(tex, new Vector2(0, 0), Color.White);
            ScreenManager.SpriteBatch.End();
            // The base menu draws after this batch ends, so anything it renders lies on top of the
            // image.
            base.Draw(gameTime);
        }
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // X must be down in both the previous and the current input state, so this fires on
            // every frame the button stays held, not on a fresh press; ControllingPlayer must be
            // set or Value throws.
            if (input.LastGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.X))
            {
                if (input.CurrentGamePadStates[(int)ControllingPlayer.Value].IsButtonDown(Buttons.X))
                {
                    LoadingScreen.Load(ScreenManager, false, null,
                                               new BackgroundScreen("startmenu_background"),
                                               new MainMenuScreen());
                }
            }
            if (input.LastKeyboardStates[(int)ControllingPlayer.Value].IsKeyDown(Keys.X))
            {
                if (input.CurrentKeyboardStates[(int)ControllingPlayer.Value].IsKeyDown(Keys.X))
                {
                    LoadingScreen.Load(ScreenManager, false, null,
                                               new BackgroundScreen("startmenu_background"),
                                               new MainMenuScreen());
                }
            }

            base.HandleInput(gameTime, input);
        }
    }
}
