using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZALRATIA
{
    /// <summary>
    /// Plays a sprite sheet cut into frames by its dictionary, in the dictionary's order, at a
    /// number of frames per second. Positions passed with a rotation and scale are in simulation
    /// units; the position given to the constructor is in the units of the caller's screen.
    /// </summary>
    class AnimatedSprite
    {
        SpriteBatch spriteBatch;
        Texture2D sheet;
        double secondsPerFrame;
        double elapsed;
        Vector2 position;
        SpriteEffects effects;
        List<Rectangle> frames;
        int currentFrame;

        /// <summary>
        /// Set once a DrawOnce range has played to its last frame; Reset clears it.
        /// </summary>
        public bool alreadyDone;

        public AnimatedSprite(SpriteBatch spriteBatch, Texture2D sheet, int framesPerSecond, Vector2 position)
            : this(spriteBatch, sheet, framesPerSecond, position, false)
        {
        }

        /// <summary>
        /// flip draws the sheet mirrored left to right.
        /// </summary>
        public AnimatedSprite(SpriteBatch spriteBatch, Texture2D sheet, int framesPerSecond, Vector2 position, bool flip)
        {
            this.spriteBatch = spriteBatch;
            this.sheet = sheet;
            this.position = position;
            secondsPerFrame = 1.0 / framesPerSecond;
            effects = flip ? SpriteEffects.FlipHorizontally : SpriteEffects.None;
        }

        public void LoadContent(Dictionary<string, Rectangle> frameDictionary)
        {
            frames = new List<Rectangle>(frameDictionary.Values);
        }

        public void Reset()
        {
            currentFrame = 0;
            elapsed = 0;
            alreadyDone = false;
        }

        /// <summary>
        /// Moves on one frame without drawing, looping over the whole sheet.
        /// </summary>
        public void Update()
        {
            currentFrame = (currentFrame + 1) % frames.Count;
        }

        /// <summary>
        /// Plays firstFrame to lastFrame once at simPosition, then stays on lastFrame.
        /// </summary>
        public void DrawOnce(GameTime gameTime, int firstFrame, int lastFrame, Vector2 simPosition, float rotation, float scale)
        {
            PlayOnce(gameTime, firstFrame, lastFrame);
            DrawFrame(ConvertUnits.ToDisplayUnits(simPosition), rotation, scale);
        }

        /// <summary>
        /// Plays firstFrame to lastFrame once at the constructor's position, centred on it or from
        /// its top left corner.
        /// </summary>
        public void DrawOnce(GameTime gameTime, int firstFrame, int lastFrame, bool centred)
        {
            PlayOnce(gameTime, firstFrame, lastFrame);
            Rectangle frame = frames[currentFrame];
            Vector2 origin = centred ? new Vector2(frame.Width / 2f, frame.Height / 2f) : Vector2.Zero;
            spriteBatch.Draw(sheet, position, frame, Color.White, 0f, origin, 1f, effects, 0f);
        }

        /// <summary>
        /// Loops the whole sheet inside destination.
        /// </summary>
        public void Draw(GameTime gameTime, Rectangle destination)
        {
            Loop(gameTime);
            spriteBatch.Draw(sheet, destination, frames[currentFrame], Color.White, 0f, Vector2.Zero, effects, 0f);
        }

        /// <summary>
        /// Loops the whole sheet at simPosition.
        /// </summary>
        public void Draw(GameTime gameTime, Vector2 simPosition, float rotation, float scale)
        {
            Loop(gameTime);
            DrawFrame(ConvertUnits.ToDisplayUnits(simPosition), rotation, scale);
        }

        void DrawFrame(Vector2 displayPosition, float rotation, float scale)
        {
            Rectangle frame = frames[currentFrame];
            spriteBatch.Draw(sheet, displayPosition, frame, Color.White, rotation,
                new Vector2(frame.Width / 2f, frame.Height / 2f), scale, effects, 0f);
        }

        /// <summary>
        /// How many frames are due since the last call.
        /// </summary>
        int FramesDue(GameTime gameTime)
        {
            elapsed += gameTime.ElapsedGameTime.TotalSeconds;
            int due = (int)(elapsed / secondsPerFrame);
            elapsed -= due * secondsPerFrame;
            return due;
        }

        void Loop(GameTime gameTime)
        {
            currentFrame = (currentFrame + FramesDue(gameTime)) % frames.Count;
        }

        void PlayOnce(GameTime gameTime, int firstFrame, int lastFrame)
        {
            if (currentFrame < firstFrame || currentFrame > lastFrame)
            {
                currentFrame = firstFrame;
                elapsed = 0;
            }
            int next = currentFrame + FramesDue(gameTime);
            if (next > lastFrame)
            {
                next = lastFrame;
                alreadyDone = true;
            }
            currentFrame = next;
        }
    }
}
