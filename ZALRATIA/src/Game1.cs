using Microsoft.Xna.Framework;
using GameStateManagement;

namespace ZALRATIA
{
    /// <summary>
    /// The game: a 720p back buffer, the screen manager and the frame rate counter, opening on the
    /// start screen over the start menu background.
    /// </summary>
    public class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        ScreenManager screenManager;

        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            Content.RootDirectory = "Content";

            screenManager = new ScreenManager(this);
            Components.Add(screenManager);
            Components.Add(new FrameRateCounter(this));

            screenManager.AddScreen(new BackgroundScreen("startmenu_background"), null);
            screenManager.AddScreen(new StartScreen(), null);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
