using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using GameStateManagement;

namespace ZALRATIA
{
    //New menu screen. 
    class StartScreen : MenuScreen
    {
        public StartScreen()
            : base(" ")
        {
            //Press start 
            MenuEntry startGameMenuEntry = new MenuEntry("Press Start");

            //New handler
            startGameMenuEntry.Selected += StartGameEntrySelected;

            //Add to the menu entities
            MenuEntries.Add(startGameMenuEntry);
        }

        /// <summary>
        /// The main menu is pushed on top and the start screen stays beneath it. The player who
        /// pressed becomes the controlling player.
        /// </summary>
        private void StartGameEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            //Add a new main menu screen.
            ScreenManager.AddScreen(new MainMenuScreen(), e.PlayerIndex);
        }

        /// <summary>
        /// Cancelling the start screen does nothing.
        /// </summary>
        /// <param name="playerIndex"></param>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
        }
    
    }

    class LoadingScreen : GameScreen
    {

        /// <summary>
        /// Set in Draw and read in Update, so the hand-off happens on the update after a draw in
        /// which this screen was the only one left.
        /// </summary>
        bool loadingIsSlow;
        bool otherScreensAreGone;

        GameScreen[] screensToLoad;

        private LoadingScreen(ScreenManager screenManager, bool loadingIsSlow, GameScreen[] screensToLoad)
        {
            this.loadingIsSlow = loadingIsSlow;
            this.screensToLoad = screensToLoad;

            // Half-second fade in.
            TransitionOnTime = TimeSpan.FromSeconds(0.5);
        }

        /// <summary>
        /// Loads a new loading screen.
        /// </summary>
        /// <param name="screenManager"></param>
        /// <param name="loadingIsSlow"></param>
        /// <param name="controllingPlayer"></param>
        /// <param name="screensToLoad"></param>
        public static void Load(ScreenManager screenManager, bool loadingIsSlow,
                                        PlayerIndex? controllingPlayer,
                                        params GameScreen[] screensToLoad)
        {
            //Tell all the current screens to exit.
            foreach (GameScreen screen in screenManager.GetScreens())
                screen.ExitScreen();

            //Add new loadingscreen
            LoadingScreen loadingScreen = new LoadingScreen(screenManager,
                                                            loadingIsSlow,
                                                            screensToLoad);

            // The screens in screensToLoad are added later, from Update, only after every exiting
            // screen has gone.
            screenManager.AddScreen(loadingScreen, controllingPlayer);
        }

        Microsoft.Xna.Framework.Graphics.Texture2D tex;
        ContentManager content;

        public override void Activate(bool instancePreserved)
        {
            // for this game, nothing actually ever becomes inactive, so Activate
            // will only ever be called on a newly created loading screen

            content = new ContentManager(
                ScreenManager.Game.Services, "Content");

            
            // Loaded through a fresh ContentManager of its own, not through the game's.
            tex = content.Load<Microsoft.Xna.Framework.Graphics.Texture2D>("UI/loading");
            
            
            base.Activate(instancePreserved);
        }

        public override void Unload()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            if (otherScreensAreGone)
            {
                // If we are the only active screen, that means all the previous screens
                // must have finished transitioning off. We can now activate the next
                // gameplay screen.
                
                ScreenManager.RemoveScreen(this);

                // This screen is removed first, then the waiting screens are added in order. Null
                // entries are skipped.
                foreach (GameScreen screen in screensToLoad)
                {
                    if (screen != null)
                    {
                      ScreenManager.AddScreen(screen, ControllingPlayer);
                    }
                }

                // Once the load has finished, we use ResetElapsedTime to tell the game's
                // timing mechanism that we have just finished a very long frame, and that
                // it should not try to catch up.
                ScreenManager.Game.ResetElapsedTime();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // If we are the only active screen, that means all the previous screens
            // must have finished transitioning off. We can now activate the next
            // gameplay screen.
            if ((ScreenState == GameStateManagement.ScreenState.Active) &&
                (ScreenManager.GetScreens().Length == 1))
            {
                otherScreensAreGone = true;
            }

            // The gameplay screen takes a while to load, so we display a loading
            // image while that is going on.
            if (loadingIsSlow)
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;

                Viewport viewport = ScreenManager.GraphicsDevice.Viewport;
                Vector2 viewportSize = new Vector2(viewport.Width, viewport.Height);

                Vector2 tsize = new Vector2(tex.Width, tex.Height);
                // Centres the image: a 400x200 texture in a 1280x720 viewport lands at (440, 260).
                Vector2 position = (viewportSize - tsize) / 2;

                // The image fades along with the screen transition.
                Color color = Color.White * TransitionAlpha;

                spriteBatch.Begin();

                spriteBatch.Draw(tex, position, color);
                spriteBatch.End();
            }
        }
    }

    /// <summary>
    /// This is a delegate to allow creation of screens from that screens type.
    /// </summary>
    public class ScreenFactory : IScreenFactory
    {
        /// <summary>
        /// To allow the screen manager to create the specified screen type it can call this
        /// method.
        /// </summary>
        /// <param name="screenType">The system type of the to be created screen.</param>
        /// <returns></returns>
        public GameScreen CreateScreen(Type screenType)
        {
            // Create an instance using the type system.
            return Activator.CreateInstance(screenType) as GameScreen;
        }
    }
}
