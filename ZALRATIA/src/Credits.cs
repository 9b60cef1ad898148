/*
 * Shows a credits image that starts scrolling up one second after the screen's first update and
 * can also be pushed with the left thumbstick. Update and HandleInput both change the shared
 * offset, and Update clamps it every frame. Cancelling sets the background screen back to the
 * start menu image before the screen closes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using GameStateManagement;
namespace ZALRATIA
{
    class Credits : MenuScreen
    {
        private Texture2D bg;
        private Texture2D scrollText;
        private Texture2D back;
        ContentManager content;
        PauseButton resumeGameMenuEntry;
        PauseButton restartGameMenuEntry;
        PauseButton quitGameMenuEntry;
        /// <summary>
        /// Vertical offset of the credits text in pixels; after each Update it lies between -700
        /// and 0.
        /// </summary>
        private float ypos;
        /// <summary>
        /// Game time in seconds of the first Update, where the one-second delay starts; 0 means it
        /// has not been recorded yet.
        /// </summary>
        private double timePassed;
        public Credits()
            : base(" ")
        {
            ChangeToUpDownMenus();
        }
        
        public override void Activate(bool instancePreserved)
        {
            spriteBatch = new SpriteBatch(ScreenManager.GraphicsDevice);
            content = new ContentManager(ScreenManager.Game.Services, "Content/UI");
            bg = content.Load<Texture2D>("creditlayer");
            back = content.Load<Texture2D>("BackButton");
            scrollText = content.Load<Texture2D>("xboxcreditlist");
            base.Activate(instancePreserved);
        }

        public override void Unload()
        {
            content.Unload();
            spriteBatch.Dispose();
        }
        
        public override void Draw(GameTime gameTime)
        {
          if (IsActive)
          {
                spriteBatch.Begin();
                spriteBatch.Draw(bg, new Vector2(0, 0), Color.White);
                spriteBatch.Draw(scrollText, new Vector2(0, ypos), Color.White);
                spriteBatch.Draw(back, new Vector2(50, 600), Color.White);
              spriteBatch.End();
              base.Draw(gameTime);
          }
        }
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (timePassed == 0)
            {
                timePassed = gameTime.TotalGameTime.TotalSeconds;
            }
            // After the delay the text rises one pixel per update, for example about 60 pixels a
            // second at 60 updates a second, until it reaches -700.
            if (gameTime.TotalGameTime.TotalSeconds > timePassed+1)
            {
                ypos--;
            }
            ypos = MathHelper.Clamp(ypos, -700, 0);
            
            // Passing false for coveredByOtherScreen keeps this screen from transitioning off when
            // another screen covers it.
            base.Update(gameTime, otherScreenHasFocus, false);
        }
        public override void HandleInput(GameTime gameTime, InputState input)
        {
            // Pushing the stick up raises the offset by up to 3 pixels per update, which moves the
            // text back down; the next Update clamps the result.
            ypos += input.CurrentGamePadStates[(int)ControllingPlayer].ThumbSticks.Left.Y*3;
            base.HandleInput(gameTime, input);
        }
        
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The loop stops after the first screen, so only that screen changes, and the cast
            // requires it to be a BackgroundScreen.
            foreach (GameScreen screen in ScreenManager.GetScreens())
            {
                ((BackgroundScreen)screen).changeBG("startmenu_background");
                break;
            }
            
            base.OnCancel(playerIndex);
        }
    }
}
