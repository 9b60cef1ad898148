/*
 * Shows the frames drawn per second as text in the top-left corner. Draw counts every frame and
 * Update adds up elapsed game time. Once more than a second has passed, Update publishes the count
 * as frameRate and resets it, so the figure shown is the count for the previous full second.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace ZALRATIA
{
    public partial class FrameRateCounter : Microsoft.Xna.Framework.DrawableGameComponent
    {
        ContentManager content;
        SpriteFont spriteFont;

        int frameRate = 0;
        int frameCounter = 0;
        TimeSpan elapsedTime = TimeSpan.Zero;

        //constructor
        public FrameRateCounter(Game game)
            : base(game)
        {
            // A separate ContentManager means UnloadContent releases only the font loaded here.
            content = new ContentManager(game.Services);
            content.RootDirectory = "Content";
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            spriteFont = content.Load<SpriteFont>("font");
        }

        protected override void UnloadContent()
        {
            content.Unload();
        }

        public override void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;
            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                // Subtracting one second keeps the overshoot, so the one-second windows do not
                // drift.
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            frameCounter++;

            string fps = string.Format("fps: {0}", frameRate);

            // A black copy offset by one pixel is drawn first, so the white text on top gets a
            // shadow.
            spriteBatch.Begin();
            //draws the frame rate counter
            spriteBatch.DrawString(spriteFont, fps, new Vector2(33, 33), Color.Black);
            spriteBatch.DrawString(spriteFont, fps, new Vector2(32, 32), Color.White);
            spriteBatch.End();
        }
    }
}
